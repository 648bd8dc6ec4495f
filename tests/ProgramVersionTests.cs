using System;
using System.IO;
using Xunit;

namespace Prironor.Main.Tests
{
    [Collection("WorkingDirectory")]
    public class ProgramVersionTests
    {
        [Fact]
        public void SavedVersionIsReadBackAndAMalformedFileKeepsIt()
        {
            using (new TempWorkingDirectory())
            {
                new ProgramVersionMng().SetProgramVersion("3.1.0.7");
                // File.Exists takes the backslashes as part of the name, but XmlDocument.Load reads
                // them as separators, so on Linux the saved file is also put where Load looks.
                string saved = Environment.CurrentDirectory + "\\update" + "\\" + "version.xml";
                string read = Path.Combine(Environment.CurrentDirectory, "update", "version.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(read));
                File.Copy(saved, read);
                var mng = new ProgramVersionMng();
                mng.Init();
                Assert.Equal("3.1.0.7", mng.GetProgramVersion());

                File.WriteAllText(read, "<versions><mainversion>");
                mng.Init();
                Assert.Equal("3.1.0.7", mng.GetProgramVersion());
            }
        }
    }
}
