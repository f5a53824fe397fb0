/*
 * Holds the settings of an email export connector and moves them to and from a versioned binary
 * stream. Deserialize reads a leading version number and then the field layout of that version.
 * Fields that an older layout lacks get fixed values, and any exception during the read replaces
 * the fields with defaults instead. Serialize writes only the newest layout, version 19, so
 * settings loaded from an older layout are upgraded the next time they are saved. Setup prepares
 * the shared connector settings instance and then opens a modal dialog that is handed this object
 * to edit.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Kofax.Eclipse.Base;
using Rebex.Net;

using GALRANIA.Common;
using CB_Email_3._3.Dialogs;
using System.Linq;

namespace CB_Email_3._3 {
    /// <summary>
    /// Declared as ISerializable. Deserialize fills and returns this same instance rather than a
    /// new one, so callers read into an object they already hold.
    /// </summary>
    class ExportSettings : ISerializable {
    	/// <summary>
    	/// Every layout reads this first after the version number, except layouts 18 and 19, which
    	/// read ServerType before it.
    	/// </summary>
    	internal string ServerAddress = string.Empty;
    	/// <summary>
    	/// Defaults to 25, which the catch path in Deserialize restores. Every layout reads its own
    	/// value right after Ssl.
    	/// </summary>
    	internal int Port = 25;
    	internal string UserName = string.Empty;
    	/// <summary>
    	/// Layouts 1 and later store this through ReadPassword and WritePassword. Only layout 0
    	/// reads it with plain ReadString, so a layout 0 stream is rewritten in the password form
    	/// on the next save.
    	/// </summary>
    	internal string Password = string.Empty;
        /// <summary>
        /// A flags combination stored as its Int32 value. From layout 17 on it is cast back from
        /// that number without a range check, so the stored number is the bitwise OR of the chosen
        /// TlsVersion members.
        /// </summary>
        internal TlsVersion SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
    	/// <summary>
    	/// Defaults to 100, and the catch path in Deserialize restores that value. Every layout
    	/// reads it right after the password, or after the fields that later layouts insert there.
    	/// </summary>
    	internal int Timeout = 100;
    	/// <summary>
    	/// Layouts 0 to 8 get a pair of double quote characters added around this value after the
    	/// read, and the same applies to FromName.
    	/// </summary>
    	internal string From = string.Empty;
        internal string FromName = string.Empty;
    	internal string TestTo = string.Empty;
    	internal string To = string.Empty;
    	/// <summary>
    	/// Keyed by the first string of each stored pair. As a SortedList it iterates in key order,
    	/// so Serialize writes pairs sorted by key whatever order they were read in. A duplicate
    	/// key in the stream makes Add throw, which sends Deserialize to its catch path.
    	/// </summary>
    	internal SortedList<string, string> Cc = new SortedList<string,string>();
    	internal string Subject = string.Empty;
	    /// <summary>
	    /// Filled only by layouts 0 to 2, which set Subject to empty instead. Serialize does not
	    /// write it, so after a save and reload it is empty.
	    /// </summary>
	    internal string SubjectOld = string.Empty;
    	/// <summary>
    	/// Every layout stores both bodies in this order, plain text first and then HTML.
    	/// </summary>
    	internal string MessageText = string.Empty;
        internal string MessageHtml = string.Empty;
        /// <summary>
        /// Every layout reads both delimiters from the stream, so the "[" and "]" defaults here and
        /// in the reset paths apply only to a fresh object or a failed load.
        /// </summary>
        internal string IndexFieldPrefix = "[";
        internal string IndexFieldPostfix = "]";
    	/// <summary>
    	/// Layouts before 6 hard-set the four thumbnail values to these same defaults: page 1, 600
    	/// wide by 800 high, border 0 and black.
    	/// </summary>
    	internal int ThumbnailPage = 1;
    	internal Size ThumbnailSize = new Size(600, 800);
    	internal Color ThumbnailBorderColor = Color.Black;
        /// <summary>
        /// The default is a path tag expanded by Deserializer.ExpandPathTag when the object is
        /// built, and the catch path repeats the same expression. Layouts 0 to 5 set this to empty
        /// rather than to that default.
        /// </summary>
        internal string ImageFileName = Deserializer.ExpandPathTag("%CommonApplicationData%\\DorreNia\\Express\\ExportConnectors\\Email\\Data\\dorrenia_140x45.png");
        /// <summary>
        /// Layouts 0 to 4 force this to true, and only layout 5 and later can store false.
        /// </summary>
        internal bool AttachImageFile = true;
    	/// <summary>
    	/// Read directly from layout 3 on. Layouts 0 to 2 set it to empty and put the stored name
    	/// in FileNameOld.
    	/// </summary>
    	internal string FileName = string.Empty;
    	/// <summary>
    	/// Filled only by layouts 0 to 2, and Serialize does not write it.
    	/// </summary>
    	internal string FileNameOld = string.Empty;
        /// <summary>
        /// The default GUID is also restored by the catch path. Every layout reads its own value
        /// with ReadGuid right after the file name field of that layout.
        /// </summary>
        internal Guid FileType = new Guid("{2B1F36CB-D295-45c4-85CB-11D743DFDBE4}");
        /// <summary>
        /// Stored only from layout 8 on, together with AttachDiskFile, and set to empty for older
        /// layouts.
        /// </summary>
        internal string DiskFileName = string.Empty;
    	/// <summary>
    	/// Layouts 0 to 8 force this to Abort. From layout 9 on it is cast from a stored Int32 with
    	/// no check, so any number the stream holds becomes the value.
    	/// </summary>
    	internal ErrorMode Error = ErrorMode.Abort;
        /// <summary>
        /// Stored from layout 10 on, right after ExportFailed.
        /// </summary>
        internal string InvalidErrorField = string.Empty;

		/// <summary>
		/// Deserialize replaces this object: with a fresh Connector(true) before the switch and in
		/// the catch path, or with one built from the reader in layouts 10 and later. Serialize
		/// lets it write its own block just before ExporterSettings.
		/// </summary>
		internal Connector Connector = new Connector(true);

        /// <summary>
        /// Maps a Guid key to a raw byte array. It is read from layout 15 on and written last.
        /// Deserialize resets it only in its catch path, not before reading an older layout.
        /// </summary>
        internal IDictionary<Guid, byte[]> ExporterSettings = new Dictionary<Guid, byte[]>();
	
        /// <summary>
        /// Builds the same fixed GUID on each get. The value is not part of the stream that
        /// Serialize writes.
        /// </summary>
        public Guid TypeId { get { return new Guid("{60AB5B82-A248-49a9-9C17-A32C76967AE3}"); } }
        /// <summary>
        /// Fixed text, returned unchanged on each get.
        /// </summary>
        public string Label { get { return "Email - Base"; } }


        /// <summary>
        /// Public, unlike the other settings. From layout 18 on it is the first value after the
        /// version number; older layouts leave it untouched, and only the catch path zeroes it.
        /// </summary>
        public int ServerType;
        /// <summary>
        /// Stored as an Int32 from layout 4 on. Layouts 0 to 3 stored a boolean, which Deserialize
        /// maps to 2 for true and 0 for false.
        /// </summary>
        internal int Ssl;
        /// <summary>
        /// Set to SmtpAuthentication.Auto at the start of each Deserialize call, and read from
        /// layout 14 on as a cast Int32.
        /// </summary>
        internal SmtpAuthentication Authentication;
        /// <summary>
        /// Read only by layout 19, between Authentication and NoChunk. It is not reset before an
        /// older layout is read.
        /// </summary>
        internal bool DeleteOutgoing;
        /// <summary>
        /// Read from layout 16 on, right after Authentication. It is not reset before an older
        /// layout is read.
        /// </summary>
        internal bool NoChunk;
        /// <summary>
        /// Read from layout 13 on, right after Timeout. Setup passes its current value into the
        /// dialog as a copy.
        /// </summary>
        internal bool Log;
        /// <summary>
        /// Read from layout 2 on, right after To. Layouts 0 and 1 force it to false.
        /// </summary>
        internal bool AllowNoTo;
        /// <summary>
        /// Read from layout 12 on, between Subject and ReadReceipt. It is reset to 0 before the
        /// switch, so older layouts load 0.
        /// </summary>
        internal int SendDelay;
        /// <summary>
        /// Read from layout 11 on, right after Subject. It is reset to false before the switch.
        /// </summary>
        internal bool ReadReceipt;
        /// <summary>
        /// Read from layout 6 on, between ThumbnailSize and ThumbnailBorderColor. Older layouts set
        /// it to 0.
        /// </summary>
        internal int ThumbnailBorder;
        /// <summary>
        /// Read from layout 8 on, right after FileType. Older layouts set it to false.
        /// </summary>
        internal bool AttachDiskFile;
        /// <summary>
        /// Read from layout 10 on, right after Error. It is reset to false before the switch.
        /// </summary>
        internal bool ExportFailed;


        /// <summary>
        /// Reads one settings record. The first Int32 picks the layout, and that case reads the
        /// layout's fields in exactly the order they were stored, giving fixed values to the fields
        /// the layout lacks. The same instance is returned whether or not the read succeeded.
        /// </summary>
        public ISerializable Deserialize(Deserializer reader) {

            // These resets give known values to fields that some layouts never read. ServerType,
            // DeleteOutgoing, NoChunk and ExporterSettings are not among them and are reset only
            // in the catch path.
            SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
            Authentication = SmtpAuthentication.Auto;
            Log = false;
            // A new list is needed because every layout adds into Cc with Add. Keeping the old
            // list would merge in entries from an earlier load, and a repeated key would make Add
            // throw.
            Cc = new SortedList<string, string>();
            SendDelay = 0;
            ReadReceipt = false;
            SubjectOld = string.Empty;
            MessageText = string.Empty;
            MessageHtml = string.Empty;
            IndexFieldPrefix = "[";
            IndexFieldPostfix = "]";
            FileNameOld = string.Empty;
            ExportFailed = false;
            InvalidErrorField = string.Empty;
            // A fresh default Connector, which layouts 0 to 9 keep because they carry no Connector
            // block.
            Connector = new Connector(true);
            try {
                // The version must be read before anything else. A value outside 0 to 19 reaches
                // the default case, whose exception is caught below and turns into a full reset to
                // defaults.
                int version = reader.ReadInt32();
                switch (version) {
                    // Layout 0 stores Ssl as a boolean and the password as a plain string, and has
                    // no AllowNoTo. The subject and file name go into the Old fields, while
                    // Subject and FileName are set to empty.
                    case 0:
                        ServerAddress = reader.ReadString();
                        // Boolean to int mapping shared by layouts 0 to 3: true becomes 2 and
                        // false becomes 0.
                        Ssl = reader.ReadBoolean() ? 2 : 0;
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadString();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = false;
                        // A count of 0 or less reads no pairs. For a count of 3 the loop runs with
                        // i = 2, 1, 0 and reads three pairs. The two ReadString calls are
                        // evaluated left to right, so the first string of each pair is the key.
                        int countOfCcVariable0 = reader.ReadInt32();
                        if (countOfCcVariable0 > 0)
                        {
                            for (int i = countOfCcVariable0; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        // Layout 0 keeps the subject in SubjectOld and leaves Subject empty, and
                        // FileName and FileNameOld are handled the same way further down.
                        Subject = string.Empty;
                        SubjectOld = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        // This layout holds no thumbnail values, image file name or image
                        // attachment flag, so they get fixed values. ImageFileName becomes empty
                        // rather than the default image path.
                        ThumbnailPage = 1;
                        ThumbnailSize = new Size(600, 800);
                        ThumbnailBorder = 0;
                        ThumbnailBorderColor = Color.Black;
                        ImageFileName = string.Empty;
                        AttachImageFile = true;
                        FileName = string.Empty;
                        FileNameOld = reader.ReadString();
                        FileType = reader.ReadGuid();
                        // This layout holds no disk-file or error-mode data, so both disk-file
                        // fields and Error take fixed values.
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 1 differs from layout 0 only in reading the password with
                    // ReadPassword.
                    case 1:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadBoolean() ? 2 : 0;
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = false;
                        int countOfCcVariable1 = reader.ReadInt32();
                        if (countOfCcVariable1 > 0)
                        {
                            for (int i = countOfCcVariable1; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = string.Empty;
                        SubjectOld = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = 1;
                        ThumbnailSize = new Size(600, 800);
                        ThumbnailBorder = 0;
                        ThumbnailBorderColor = Color.Black;
                        ImageFileName = string.Empty;
                        AttachImageFile = true;
                        FileName = string.Empty;
                        FileNameOld = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 2 adds the AllowNoTo flag right after To.
                    case 2:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadBoolean() ? 2 : 0;
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable2 = reader.ReadInt32();
                        if (countOfCcVariable2 > 0)
                        {
                            for (int i = countOfCcVariable2; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = string.Empty;
                        SubjectOld = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = 1;
                        ThumbnailSize = new Size(600, 800);
                        ThumbnailBorder = 0;
                        ThumbnailBorderColor = Color.Black;
                        ImageFileName = string.Empty;
                        AttachImageFile = true;
                        FileName = string.Empty;
                        FileNameOld = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 3 drops the separate old subject and file name. Subject and FileName
                    // are read directly, and the Old fields keep the empty value set before the
                    // switch.
                    case 3:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadBoolean() ? 2 : 0;
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable3 = reader.ReadInt32();
                        if (countOfCcVariable3 > 0)
                        {
                            for (int i = countOfCcVariable3; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = 1;
                        ThumbnailSize = new Size(600, 800);
                        ThumbnailBorder = 0;
                        ThumbnailBorderColor = Color.Black;
                        ImageFileName = string.Empty;
                        AttachImageFile = true;
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 4 stores Ssl as a full Int32 instead of a boolean, and the value is
                    // taken as stored.
                    case 4:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable4 = reader.ReadInt32();
                        if (countOfCcVariable4 > 0)
                        {
                            for (int i = countOfCcVariable4; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = 1;
                        ThumbnailSize = new Size(600, 800);
                        ThumbnailBorder = 0;
                        ThumbnailBorderColor = Color.Black;
                        ImageFileName = string.Empty;
                        AttachImageFile = true;
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 5 adds AttachImageFile, read just before FileName. ImageFileName is
                    // still set to empty.
                    case 5:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable5 = reader.ReadInt32();
                        if (countOfCcVariable5 > 0)
                        {
                            for (int i = countOfCcVariable5; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = 1;
                        ThumbnailSize = new Size(600, 800);
                        ThumbnailBorder = 0;
                        ThumbnailBorderColor = Color.Black;
                        ImageFileName = string.Empty;
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 6 adds the thumbnail page, size, border width and border colour, plus
                    // the image file name read as a plain string.
                    case 6:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable6 = reader.ReadInt32();
                        if (countOfCcVariable6 > 0)
                        {
                            for (int i = countOfCcVariable6; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        // Only layout 6 reads the image file name with ReadString. From layout 7
                        // on it goes through ReadPath, which matches WritePath in Serialize.
                        ImageFileName = reader.ReadString();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 7 differs from layout 6 only in reading ImageFileName with ReadPath.
                    case 7:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable7 = reader.ReadInt32();
                        if (countOfCcVariable7 > 0)
                        {
                            for (int i = countOfCcVariable7; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = false;
                        DiskFileName = string.Empty;
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 8 adds AttachDiskFile and DiskFileName after FileType. Error is still
                    // forced to Abort.
                    case 8:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable8 = reader.ReadInt32();
                        if (countOfCcVariable8 > 0)
                        {
                            for (int i = countOfCcVariable8; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = ErrorMode.Abort;
                        break;
                    // Layout 9 adds the error mode as an Int32. It is also the first layout whose
                    // From and FromName are kept exactly as stored, without the quoting applied
                    // after the switch.
                    case 9:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable9 = reader.ReadInt32();
                        if (countOfCcVariable9 > 0)
                        {
                            for (int i = countOfCcVariable9; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        // The cast accepts any Int32. By the declaration order of ErrorMode, 0
                        // gives Continue and 1 gives Abort.
                        Error = (ErrorMode)reader.ReadInt32();
                        break;
                    // Layout 10 appends ExportFailed, InvalidErrorField and a Connector block that
                    // new Connector(reader) consumes from the same stream.
                    case 10:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable10 = reader.ReadInt32();
                        if (countOfCcVariable10 > 0)
                        {
                            for (int i = countOfCcVariable10; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        // The Connector reads its own fields from the reader at this position, so
                        // nothing may be read between InvalidErrorField and this call in layouts
                        // 10 and later.
                        Connector = new Connector(reader);
                        break;
                    // Layout 11 adds ReadReceipt right after Subject.
                    case 11:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable11 = reader.ReadInt32();
                        if (countOfCcVariable11 > 0)
                        {
                            for (int i = countOfCcVariable11; --i >= 0; ){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        break;
                    // Layout 12 adds SendDelay between Subject and ReadReceipt.
                    case 12:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable12 = reader.ReadInt32();
                        if (countOfCcVariable12 > 0)
                        {
                            for (int i = countOfCcVariable12; --i >= 0; ){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        break;
                    // Layout 13 adds the Log flag right after Timeout.
                    case 13:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Timeout = reader.ReadInt32();
                        Log = reader.ReadBoolean();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable13 = reader.ReadInt32();
                        if (countOfCcVariable13 > 0)
                        {
                            for (int i = countOfCcVariable13; --i >= 0; ){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        break;
                    // Layout 14 adds Authentication, stored as an Int32 between Password and
                    // Timeout.
                    case 14:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Authentication = (SmtpAuthentication)reader.ReadInt32();
                        Timeout = reader.ReadInt32();
                        Log = reader.ReadBoolean();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable14 = reader.ReadInt32();
                        if (countOfCcVariable14 > 0)
                        {
                            for (int i = countOfCcVariable14; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        break;
                    // Layout 15 appends the ExporterSettings dictionary after the Connector block.
                    case 15:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Authentication = (SmtpAuthentication)reader.ReadInt32();
                        Timeout = reader.ReadInt32();
                        Log = reader.ReadBoolean();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable15 = reader.ReadInt32();
                        if (countOfCcVariable15 > 0)
                        {
                            for (int i = countOfCcVariable15; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        // Replaces the dictionary with the one read from the stream. Layouts
                        // before 15 leave ExporterSettings as it was before the call.
                        ExporterSettings = reader.ReadDicoGuidByteArray();
                        break;
                    // Layout 16 adds NoChunk right after Authentication.
                    case 16:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        Authentication = (SmtpAuthentication)reader.ReadInt32();
                        NoChunk = reader.ReadBoolean();
                        Timeout = reader.ReadInt32();
                        Log = reader.ReadBoolean();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable16 = reader.ReadInt32();
                        if (countOfCcVariable16 > 0)
                        {
                            for (int i = countOfCcVariable16; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        ExporterSettings = reader.ReadDicoGuidByteArray();
                        break;
                    // Layout 17 adds SslAllowedVersions between Password and Authentication.
                    case 17:
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        // Cast from a stored Int32 that holds the OR of TlsVersion flags, the same
                        // number Serialize writes.
                        SslAllowedVersions = (TlsVersion)reader.ReadInt32();
                        Authentication = (SmtpAuthentication)reader.ReadInt32();
                        NoChunk = reader.ReadBoolean();
                        Timeout = reader.ReadInt32();
                        Log = reader.ReadBoolean();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable17 = reader.ReadInt32();
                        if (countOfCcVariable17 > 0)
                        {
                            for (int i = countOfCcVariable17; --i >= 0; ){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        ExporterSettings = reader.ReadDicoGuidByteArray();
                        break;
                    // Layout 18 adds ServerType as the first value after the version number.
                    case 18:
                        ServerType = reader.ReadInt32();
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        SslAllowedVersions = (TlsVersion)reader.ReadInt32();
                        Authentication = (SmtpAuthentication)reader.ReadInt32();
                        NoChunk = reader.ReadBoolean();
                        Timeout = reader.ReadInt32();
                        Log = reader.ReadBoolean();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable18 = reader.ReadInt32();
                        if (countOfCcVariable18 > 0)
                        {
                            for (int i = countOfCcVariable18; --i >= 0; ){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        ExporterSettings = reader.ReadDicoGuidByteArray();
                        break;
                    // Layout 19 adds DeleteOutgoing between Authentication and NoChunk. This is
                    // the layout Serialize writes, so the two must list the same fields in the
                    // same order.
                    case 19:
                        ServerType = reader.ReadInt32();
                        ServerAddress = reader.ReadString();
                        Ssl = reader.ReadInt32();
                        Port = reader.ReadInt32();
                        UserName = reader.ReadString();
                        Password = reader.ReadPassword();
                        SslAllowedVersions = (TlsVersion)reader.ReadInt32();
                        Authentication = (SmtpAuthentication)reader.ReadInt32();
                        DeleteOutgoing = reader.ReadBoolean();
                        NoChunk = reader.ReadBoolean();
                        Timeout = reader.ReadInt32();
                        Log = reader.ReadBoolean();
                        From = reader.ReadString();
                        FromName = reader.ReadString();
                        TestTo = reader.ReadString();
                        To = reader.ReadString();
                        AllowNoTo = reader.ReadBoolean();
                        int countOfCcVariable19 = reader.ReadInt32();
                        if (countOfCcVariable19 > 0)
                        {
                            for (int i = countOfCcVariable19; --i >= 0;){
                                Cc.Add(reader.ReadString(), reader.ReadString());
                            }
                        }
                        Subject = reader.ReadString();
                        SendDelay = reader.ReadInt32();
                        ReadReceipt = reader.ReadBoolean();
                        MessageText = reader.ReadString();
                        MessageHtml = reader.ReadString();
                        IndexFieldPrefix = reader.ReadString();
                        IndexFieldPostfix = reader.ReadString();
                        ThumbnailPage = reader.ReadInt32();
                        ThumbnailSize = reader.ReadSize();
                        ThumbnailBorder = reader.ReadInt32();
                        ThumbnailBorderColor = reader.ReadColor();
                        ImageFileName = reader.ReadPath();
                        AttachImageFile = reader.ReadBoolean();
                        FileName = reader.ReadString();
                        FileType = reader.ReadGuid();
                        AttachDiskFile = reader.ReadBoolean();
                        DiskFileName = reader.ReadString();
                        Error = (ErrorMode)reader.ReadInt32();
                        ExportFailed = reader.ReadBoolean();
                        InvalidErrorField = reader.ReadString();
                        Connector = new Connector(reader);
                        ExporterSettings = reader.ReadDicoGuidByteArray();
                        break;
                    // Any version above 19 or below 0 lands here. The exception is caught below,
                    // so the caller gets default settings rather than an error.
                    default:
                        throw new Exception("Deserialization: Unexpected version.");
                }
                // Runs only for layouts 0 to 8, and only when the switch finished without an
                // exception. For example, a stored From of abc becomes "abc" with the quote
                // characters as part of the string, and an empty value becomes two quote
                // characters.
                if (9 > version) {
                    From = "\"" + From + "\"";
                    FromName = "\"" + FromName + "\"";
                }
            } catch (Exception) {
                // Any exception from the switch lands here, including the unexpected-version one,
                // a duplicate Cc key or a failing reader call. Everything read so far is
                // discarded, and the field initializer values are restored, with Authentication
                // set to Auto and the uninitialized fields set to zero or false. The exception is
                // neither rethrown nor logged.
                ServerType = 0;
                ServerAddress = string.Empty;
                Ssl = 0;
                Port = 25;
                UserName = string.Empty;
                Password = string.Empty;
                SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
                Authentication = SmtpAuthentication.Auto;
                DeleteOutgoing = false;
                NoChunk = false;
                Timeout = 100;
                Log = false;
                From = string.Empty;
                FromName = string.Empty;
                TestTo = string.Empty;
                To = string.Empty;
                AllowNoTo = false;
                Cc = new SortedList<string,string>();
                Subject = string.Empty;
                SendDelay = 0;
                ReadReceipt = false;
                SubjectOld = string.Empty;
                MessageText = string.Empty;
                MessageHtml = string.Empty;
                IndexFieldPrefix = "[";
                IndexFieldPostfix = "]";
                ThumbnailPage = 1;
                ThumbnailSize = new Size(600, 800);
                ThumbnailBorder = 0;
                ThumbnailBorderColor = Color.Black;
                ImageFileName = Deserializer.ExpandPathTag("%CommonApplicationData%\\DorreNia\\Express\\ExportConnectors\\Email\\Data\\dorrenia_140x45.png");
                AttachImageFile = true;
                FileName = string.Empty;
                FileNameOld = string.Empty;
                FileType = new Guid("{2B1F36CB-D295-45c4-85CB-11D743DFDBE4}");
                AttachDiskFile = false;
                DiskFileName = string.Empty;
                Error = ErrorMode.Abort;
                ExportFailed = false;
                InvalidErrorField = string.Empty;
                Connector = new Connector(true);
                ExporterSettings = new Dictionary<Guid, byte[]>();
            }

            // Returns this same instance on success and on failure, so the return value cannot
            // tell a failed load from stored defaults.
            return this;
        }

        /// <summary>
        /// Wraps the output stream in a new Serializer and writes the settings through the overload
        /// below.
        /// </summary>
        internal void Serialize(string stringId, Stream output) {
            Serialize(new Serializer(output));
        }

        /// <summary>
        /// Writes version 19 only: the version number first, then each persisted field in the order
        /// case 19 of Deserialize reads them. Changing this order, or adding a field, needs a new
        /// version number and a matching new case so that streams already saved still load.
        /// </summary>
        public void Serialize(Serializer writer) {

            // Raising this number without adding the matching case would send Deserialize to its
            // default case and its defaults for each stream written afterwards.
            writer.Write(19); // Version
            writer.Write(ServerType);
            writer.Write(ServerAddress);
            writer.Write(Ssl);
            writer.Write(Port);
            writer.Write(UserName);
            // Written in password form, matching the ReadPassword call used by layouts 1 and
            // later.
            writer.WritePassword(Password);
            // Both enums are written as their Int32 values, and Deserialize casts them back
            // without range checks.
            writer.Write((int)SslAllowedVersions);
            writer.Write((int)Authentication);
            writer.Write(DeleteOutgoing);
            writer.Write(NoChunk);
            writer.Write(Timeout);
            writer.Write(Log);
            writer.Write(From);
            writer.Write(FromName);
            writer.Write(TestTo);
            writer.Write(To);
            writer.Write(AllowNoTo);
            // The count comes first, then each key followed by its value in the SortedList's key
            // order. Deserialize reads them back with its counting-down loop.
            writer.Write(Cc.Count);
            foreach (var item in Cc) {
                writer.Write(item.Key);
                writer.Write(item.Value);
        }
        // Only Subject is written. SubjectOld is not part of the version 19 layout, and
        // FileNameOld is likewise left out next to FileName.
        writer.Write(Subject);
        writer.Write(SendDelay);
        writer.Write(ReadReceipt);
        writer.Write(MessageText);
        writer.Write(MessageHtml);
        writer.Write(IndexFieldPrefix);
        writer.Write(IndexFieldPostfix);
        writer.Write(ThumbnailPage);
        // Size and Color use their own writer overloads, read back at this position by ReadSize
        // and ReadColor.
        writer.Write(ThumbnailSize);
        writer.Write(ThumbnailBorder);
        writer.Write(ThumbnailBorderColor);
        // WritePath pairs with the ReadPath call that layouts 7 and later use for the image file
        // name.
        writer.WritePath(ImageFileName);
        writer.Write(AttachImageFile);
        writer.Write(FileName);
        writer.Write(FileType);
        writer.Write(AttachDiskFile);
        writer.Write(DiskFileName);
        // Stored as the enum's Int32 value, so 0 is Continue and 1 is Abort.
        writer.Write((int)Error);
        writer.Write(ExportFailed);
        writer.Write(InvalidErrorField);
        // The Connector writes its own block here, and Deserialize hands the reader to new
        // Connector(reader) at the same point.
        Connector.Serialize(writer);

        // Written last and read back by ReadDicoGuidByteArray, the final read in layouts 15 to 19.
        writer.Write(ExporterSettings);
        }

        /// <summary>
        /// Creates the shared ExportConnectorSettings instance from the connector id, the license
        /// serial number and the level from Utilities.LicenseLevel, saves it, and then opens the
        /// setup dialog on this object. licenseData must not be null, since its SerialNumber is
        /// read first.
        /// </summary>
        internal void Setup(string stringId, IList<IExporter> exporters, IJob job, IDictionary<String, String> releaseData,
                            IApplication licenseData) {
            ExportConnectorSettings.CreateInstance(stringId, licenseData.SerialNumber, Utilities.LicenseLevel(licenseData));

            // Save is called before the dialog opens, whatever the dialog's outcome turns out to
            // be.
            ExportConnectorSettings.Instance.Save();

            // The log location passed to the dialog is derived from the same connector id used for
            // the settings instance.
            String logFileName = Utilities.GetSpecialName(Utilities.SpecialName.ExportLogDirectory, stringId);

            // The dialog gets this instance itself, so edits made in it land directly in these
            // fields, while Log is passed as a copy of its current value. The using block disposes
            // the dialog once ShowDialog returns, and the dialog result is not checked here.
            using (SetupDialog setup = new SetupDialog(this, Log, logFileName, exporters, job, releaseData, licenseData)) {
                setup.ShowDialog();
            }
        }

	    /// <summary>
	    /// Stored in the stream as its underlying Int32, with Continue as 0 and Abort as 1 by
	    /// declaration order. Reordering or inserting members would change the meaning of saved
	    /// settings.
	    /// </summary>
	    internal enum ErrorMode
        {
    	    Continue,
    	    Abort
        }
    }
}
