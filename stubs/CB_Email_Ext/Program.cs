// Stand-in for the Gmail sign-in helper program, a sign-in service that cannot be had here. It
// signs nobody in: for the user named in the request it writes a made-up token that grants
// nothing, and without a user name it fails, as there is no interactive sign-in here.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace CB_Email_Ext
{
    /// <summary>
    /// CB_Email_Ext.exe REQUEST: the request file holds key=value lines (Method, Version, UserName,
    /// InfoFileName). The reply file InfoFileName gets three lines: the access token, the e-mail
    /// address and the XOAUTH2 initial response. Exit code 0 only when the reply is written.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                var request = File.ReadAllLines(args[0])
                    .Select(line => line.Split(new[] { '=' }, 2))
                    .Where(pair => pair.Length == 2)
                    .ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim(), StringComparer.OrdinalIgnoreCase);
                request.TryGetValue("Method", out var method);
                request.TryGetValue("UserName", out var userName);
                request.TryGetValue("InfoFileName", out var infoFileName);
                if (method != "GetGmailAccessInfo" || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(infoFileName))
                    return 1;
                var token = "stand-in-" + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName)).TrimEnd('=');
                var initialResponse = Convert.ToBase64String(Encoding.ASCII.GetBytes("user=" + userName + "\x01auth=Bearer " + token + "\x01\x01"));
                File.WriteAllLines(infoFileName, new[] { token, userName, initialResponse });
                return 0;
            }
            catch (Exception error)
            {
                Console.Error.WriteLine(error.Message);
                return 2;
            }
        }
    }
}
