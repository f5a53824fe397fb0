// Stand-in for the commercial Rebex mail library's namespace Rebex.Security.Certificates, which may
// not be used here. A setup dialog imports the namespace but uses nothing from it; server
// certificates are checked by MailKit (see Rebex.Net.Smtp).
namespace Rebex.Security.Certificates
{
    // Gives the namespace a type so that it exists in the assembly's metadata.
    internal static class NamespaceMarker
    {
    }
}
