/*
 * Builds a one-bit-per-user table for IDs 1 to 19 in a private singleton's constructor, then fills
 * the static masks from it. The robot masks cover IDs 1 to 8 and 11 to 18, the client masks cover
 * 1 to 6 and 11 to 16, and the student masks copy the client masks. IsOpen tests one user's bit in
 * a given mask.
 */
using UnityEngine;

//主要面向工程
public class MaskDef
{
    private uint[] maskArr;


    //向工程通知哪些机器人基地视野全亮
    public static uint RedRobotMask = 0;
    public static uint BlueRobotMask = 0;
    //向工程通知哪些客户端视野全亮
    public static uint RedClientMask = 0;
    public static uint BlueClientMask = 0;
    //学生端特写 普通模式哪些视野全亮
    public static uint RedStuPCMask = 0;
    public static uint BlueStuPCMask = 0;
    /// <summary>
    /// Declared after the mask fields, and static initializers run in textual order, so Init's
    /// values overwrite the zero initializers instead of being reset by them.
    /// </summary>
    private static MaskDef self = new MaskDef();
    private MaskDef()
    {
        maskArr = new uint[20];
        // The bits work out as maskArr[i] = 1 << (i - 1): ID 8 gives 0x80 and ID 11 gives 0x400,
        // while maskArr[0] stays 0.
        maskArr[1] = 0x00000001;
        for(int i=2;i<20;i++)
        {
            maskArr[i] = maskArr[i - 1]<<1;
        }
        Init();
    }

    //基本都是全亮
    private void Init()
    {
        RedRobotMask = 0;
        for (int i=1;i<=8;i++)
        {
            // The results are RedRobotMask 0xFF, BlueRobotMask 0x3FC00, RedClientMask 0x3F and
            // BlueClientMask 0xFC00.
            RedRobotMask = RedRobotMask | maskArr[i];
        }

        BlueRobotMask = 0;
        for (int i = 11; i <= 18; i++)
        {
            BlueRobotMask = BlueRobotMask | maskArr[i];
        }

        RedClientMask = 0;
        for (int i = 1; i <= 6; i++)
        {
            RedClientMask = RedClientMask | maskArr[i];
        }
        BlueClientMask = 0;
        for (int i = 11; i <= 16; i++)
        {
            BlueClientMask = BlueClientMask | maskArr[i];
        }


        RedStuPCMask = RedClientMask;
        BlueStuPCMask = BlueClientMask;
    }
    
    //mask对应的用户是否开启视野，工程视野测试用
    public static bool IsOpen(uint mask,int userid)
    {
        // userid must be 0 to 19; ID 0 always tests false, and anything outside that range throws
        // IndexOutOfRangeException.
        return (mask & self.maskArr[userid]) != 0;
    }
    
}
