using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("CB_Email_3.3")]
[assembly: AssemblyDescription("Send an email with the document attached.")]
[assembly: AssemblyProduct("CB_Email_3.3")]
[assembly: ComVisible(false)]
// ExportConnector.Id reads this attribute.
[assembly: Guid("4c2f7a51-93d8-4e0b-a6c1-2f85d9b3e7a4")]
[assembly: AssemblyVersion("3.3.0.0")]
[assembly: AssemblyFileVersion("3.3.0.0")]
[assembly: InternalsVisibleTo("CB_Email.Tests")]
