[System.Serializable]

//控制模式結構 "0":單人模式 "1":三人模式
public class Mode_Info
{
    public string mode;
}
