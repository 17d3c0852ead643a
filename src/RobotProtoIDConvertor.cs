/// <summary>
/// Maps the command ids on the robot link to ProtoDef ids and back. The robots use the ProtoDef
/// ids themselves, so both directions are the identity.
/// </summary>
public static class RobotProtoIDConvertor
{
    public static int GetProtoDefCmdID(ushort robotCmdId)
    {
        return robotCmdId;
    }

    public static int GetRobotCmdID(int protoDefId)
    {
        return protoDefId;
    }
}
