/// <summary>
/// Which of a robot's modules are online, as ServerSync reports them.
/// </summary>
public class RobotModule
{
    public bool powerModule;
    public byte rfidNum;
    public bool[] rfid = new bool[2];
    public byte bloodNum;
    public bool[] blood = new bool[3];
    public byte shooterDetectNum;
    public bool[] shooterDetect = new bool[3];
    public byte uwbNum;
    public bool uwb;
    public byte strikeNum;
    public bool[] strike = new bool[10];
    public byte cameraNum;
    public bool camera;
}
