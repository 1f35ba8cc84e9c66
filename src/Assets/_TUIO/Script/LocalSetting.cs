/*
 * Application settings saved as XML in localSetting.xml under Application.dataPath: window
 * rectangle, button sizes, drag ranges, and the MQTT and web service addresses. Default loads one
 * shared instance the first time it is read. If no file exists, Load first writes one holding the
 * field initializer values, then deserializes it, and in the editor saves it back. Save overwrites
 * the file with the current public fields.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRootAttribute("LocalSetting")]
public class LocalSetting
{
    /// <summary>
    /// xml路徑
    /// </summary>
    private const string XML_PATH = "localSetting.xml";

    private static string xmlPath;

    private static LocalSetting _defaultInstance;

    public static LocalSetting Default
    {
        get
        {
            // Load runs only once; later reads return the cached object, so changes made to the
            // XML file during a run are not picked up.
            if ((LocalSetting._defaultInstance == null))
            {
                LocalSetting._defaultInstance = LocalSetting.Load();
            }

            return LocalSetting._defaultInstance;
        }
    }

    #region -- Setting Info --

    /// <summary>
    /// 視窗範圍
    /// </summary>
    public Rectangle WindowRectangle = new Rectangle(0,0,3437,1080);

    /// <summary>
    /// 主要按鈕大小「六個不同的Item」
    /// </summary>
    public Vector2 MainButtonSize = new Vector2(265, 85.7f);

    /// <summary>
    /// 主要按鈕大小「一個特別大的 Item」
    /// </summary>
    public Vector2 MainButtonSize_One = new Vector2(370, 115f);

    /// <summary>
    /// 滑鼠以及觸控滑動範圍
    /// </summary>
    public float DragRange_One = 10f;

    /// <summary>
    /// 滑鼠以及觸控滑動範圍
    /// </summary>
    public float DragRange_Three = 10f;

    /// <summary>
    /// MQTT伺服器位址
    /// </summary>
    public string MqttServer = "tcp://203.0.113.10:1883";

    /// <summary>
    /// Web Service 網址
    /// </summary>
    public string WebServiceUrl = "http://203.0.113.20:8288/dice/newstart";

    /// <summary>
    /// XmlSerializer writes the four public ints as child elements; the default window, for
    /// example, becomes X 0, Y 0, Width 3437, Height 1080.
    /// </summary>
    [Serializable]
    public class Rectangle
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to deserialize the type.
        /// </summary>
        public Rectangle() { }

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int X;
        public int Y;
        public int Width;
        public int Height;
    }

    #endregion

    #region -- Save / Load 存取方法 --

    /// <summary>
    /// 存檔
    /// </summary>
    public void Save()
    {
        // 創建 XML序列化器
        XmlSerializer serializer = new XmlSerializer(typeof(LocalSetting));
        // 保存檔案
        string path = Path.Combine(Application.dataPath, XML_PATH);// 另開檔案存取Xml 之後Build時 不會讀不到Xml
        // FileMode.Create truncates an existing file, so the saved content fully replaces the old
        // settings.
        using (FileStream fs = new FileStream(path, FileMode.Create)) // 創建或覆蓋
        {
            serializer.Serialize(fs, this);
        }
    }

    /// <summary>
    /// 讀檔
    /// </summary>
    private static LocalSetting Load()
    {
        LocalSetting instance = null;
        string path = Path.Combine(Application.dataPath, XML_PATH);// 另開檔案存取Xml 之後Build時 不會讀不到Xml
        //如果xml配置檔不存在 則先存檔 以實例化的_instance給配置檔寫 其實就是原先的值
        if (!File.Exists(path))
            new LocalSetting().Save();

        //讀取xml
        FileStream fs = new FileStream(path, FileMode.Open);
        XmlSerializer serializer = new XmlSerializer(typeof(LocalSetting));
        // XmlSerializer first builds the object with its parameterless constructor, so any element
        // missing from the file keeps its initializer value, and the editor save then writes that
        // value into the file.
        instance = serializer.Deserialize(fs) as LocalSetting; // 逆序列化，解讀文件內容
        fs.Close();
        // 重新讀取Editor 會更新 LocalSetting
        if (Application.isEditor)
            instance.Save();

        return instance;
    }
    #endregion
}
