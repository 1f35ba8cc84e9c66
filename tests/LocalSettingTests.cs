/*
 * Checks that the settings singleton writes localSetting.xml with its defaults into a fresh data
 * folder and reads a saved value back. It clears the cached instance through reflection before
 * each read so that the file is parsed again. Afterwards it restores the data path and clears the
 * cache again, so other tests in the Wall collection read their own settings.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Wall")]
public class LocalSettingTests
{
    static LocalSetting Reload()
    {
        Forget();
        return LocalSetting.Default;
    }

    static void Forget()
    {
        typeof(LocalSetting).GetField("_defaultInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void DefaultsAreWrittenAndSavedValuesReadBack()
    {
        string before = Application.dataPath;
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        try
        {
            LocalSetting setting = Reload();
            Assert.True(File.Exists(Path.Combine(Application.dataPath, "localSetting.xml")));
            Assert.Equal(3437, setting.WindowRectangle.Width);
            Assert.Equal(10f, setting.DragRange_One);
            Assert.Equal("tcp://203.0.113.10:1883", setting.MqttServer);

            setting.DragRange_One = 25f;
            setting.Save();
            Assert.Equal(25f, Reload().DragRange_One);
        }
        finally
        {
            Application.dataPath = before;
            Forget();
        }
    }
}
