namespace CB_Email_3._3.Common.PdfLib
{
    /// <summary>
    /// The dictionary entries of a PDF object as written bytes, for PdfWriter.WriteObject.
    /// </summary>
    internal class PdfObject
    {
        internal byte[] Bytes { get; set; }
    }
}
