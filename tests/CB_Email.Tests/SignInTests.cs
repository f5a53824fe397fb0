using System.Windows.Forms;
using Xunit;
namespace CB_Email.Tests
{
    public class SignInTests
    {
        [Fact]
        public void Probe()
        {
            System.IO.File.WriteAllText("/tmp/signin-scratch/probe.txt", Application.StartupPath + "\n" + System.Reflection.Assembly.GetEntryAssembly()?.Location + "\n" + System.Environment.GetCommandLineArgs()[0]);
        }
    }
}
