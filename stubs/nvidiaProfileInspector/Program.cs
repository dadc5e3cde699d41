// Stand-in for nvidiaProfileInspector.exe, the third-party NVIDIA driver profile tool that the
// utility bundles to import its profile (see README). It changes no driver setting: it reads the
// profile export (.nip) given as its first argument and notes in the stand-ins' log ($STUB_LOG, by
// default selmera-stubs.log in the temp folder) each profile and setting it imports, and whether
// -replace was given. A missing file, or one that is not a profile export, ends with exit code 1.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

static class Program
{
    static int Main(string[] args)
    {
        string log = Environment.GetEnvironmentVariable("STUB_LOG") ?? Path.Combine(Path.GetTempPath(), "selmera-stubs.log");
        string file = args.Length > 0 ? args[0] : "";
        XmlDocument export = new XmlDocument();
        try
        {
            export.Load(file);
        }
        catch (Exception e)
        {
            File.AppendAllText(log, "nvidiaProfileInspector: cannot read \"" + file + "\": " + e.Message + Environment.NewLine);
            return 1;
        }

        XmlNodeList profiles = export.SelectNodes("/ArrayOfProfile/Profile");
        if (profiles.Count == 0)
        {
            File.AppendAllText(log, "nvidiaProfileInspector: \"" + file + "\" is not a profile export" + Environment.NewLine);
            return 1;
        }

        StringBuilder text = new StringBuilder();
        text.AppendLine("nvidiaProfileInspector: import \"" + file + "\"" + (args.Contains("-replace") ? " replacing existing settings" : ""));
        foreach (XmlNode profile in profiles)
        {
            text.AppendLine("profile " + profile.SelectSingleNode("ProfileName").InnerText);
            foreach (XmlNode setting in profile.SelectNodes("Settings/ProfileSetting"))
            {
                text.AppendLine("  setting " + setting.SelectSingleNode("SettingID").InnerText
                    + " (" + setting.SelectSingleNode("SettingNameInfo").InnerText + ") = "
                    + setting.SelectSingleNode("SettingValue").InnerText);
            }
        }
        File.AppendAllText(log, text.ToString());
        return 0;
    }
}
