// Stand-in for the Windows Script Host interop assembly (IWshRuntimeLibrary), which no registry
// serves and Mono can't host: a shortcut is saved as a small text file naming its target.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string Description { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            public WshShortcut(string fullName)
            {
                FullName = fullName;
            }

            public string FullName { get; private set; }
            public string TargetPath { get; set; }
            public string Description { get; set; }

            public void Save()
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FullName));
                File.WriteAllText(FullName, "TargetPath=" + TargetPath + "\nDescription=" + Description + "\n");
            }
        }
    }
}
