/*
 * Checks the wire protocol helpers: each fixed-layout message type registered in ProtoDef must
 * marshal to its Marshal.SizeOf length and parse back to the same bytes, and null, short or
 * unknown input must give null. The CRC8 and CRC16 helpers must hit fixed check values and verify
 * a hand-built 0x5A frame. The id tables in CommunicationUtility and UserIDConvertor must map the
 * sampled ids as asserted.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Google.Protobuf;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void EveryRegisteredMessageTurnsIntoBytesAndBack()
    {
        int checkedIds = 0;
        for (int id = 0; id < ProtoDef.MAX_PROTOID; id++)
        {
            Type type = ProtoDef.GetType(id);
            // Unregistered ids and protobuf messages are skipped, so only layout-marshalled
            // structs are round-tripped, each from a default instance.
            if (type == null || typeof(IMessage).IsAssignableFrom(type))
            {
                continue;
            }
            byte[] bytes = ProtoManager.StructToBytes(Activator.CreateInstance(type));
            Assert.Equal(Marshal.SizeOf(type), bytes.Length);
            // Turning the parsed struct back into bytes must reproduce the input exactly, which
            // catches any field the parser drops or shifts.
            Assert.Equal(bytes, ProtoManager.StructToBytes(ProtoManager.BytesToStruct(bytes, 0, type)));
            checkedIds++;
        }
        // More than 140 ids must have been checked, so the loop cannot pass by skipping nearly all
        // of them.
        Assert.True(checkedIds > 140);

        ClientLoginReq req = new ClientLoginReq { client_name = new byte[16], user_id = 53 };
        Encoding.ASCII.GetBytes("BLUE3").CopyTo(req.client_name, 0);
        byte[] wire = ProtoManager.StructToBytes(req);
        // The login struct packs to 21 bytes, with user_id 53 in the last byte, index 20.
        Assert.Equal(21, wire.Length);
        Assert.Equal(53, wire[20]);
        ClientLoginReq back = (ClientLoginReq)ProtoManager.BytesToStruct(wire, 0, ProtoDef.GetType(ProtoDef.LoginClientReq));
        Assert.Equal("BLUE3", Encoding.ASCII.GetString(back.client_name).TrimEnd('\0'));
        Assert.Equal(5, Marshal.SizeOf(typeof(FrameHeader)));
        Assert.Equal(14, ProtoManager.GetV3HeaderLen());

        // Null input, a 3-byte buffer shorter than the 21-byte login struct, and ids 13, 999, -1
        // and 1000 must all give null rather than throw.
        Assert.Null(ProtoManager.StructToBytes(null));
        Assert.Null(ProtoManager.BytesToStruct(new byte[3], 0, typeof(ClientLoginReq)));
        Assert.Null(ProtoDef.GetType(13));
        Assert.Null(ProtoDef.GetType(999));
        Assert.Null(ProtoDef.GetType(-1));
        Assert.Null(ProtoDef.GetType(1000));
        // Parsing the 21 login bytes as whatever id 500 resolves to must give null as well.
        Assert.Null(ProtoManager.BytesToStruct(wire, 0, ProtoDef.GetType(500)));
    }

    [Fact]
    public void ChecksumsMatchTheirVariantAndCheckAFrame()
    {
        byte[] digits = Encoding.ASCII.GetBytes("123456789");
        // The check string "123456789" pins the CRC parameters: a change of polynomial, initial
        // value or reflection changes these values.
        Assert.Equal(0x0B, CRCCheck.GetCRC8(digits, 0, digits.Length));
        Assert.Equal(0x6F91, CRCCheck.GetCRC16(digits, 0, digits.Length));

        // A 0x5A frame: header with its crc8 in the last byte, payload, then the crc16 little-endian.
        ProtoV3Header header = new ProtoV3Header { flag = 0x5A, datalen = 2, protoid = 30 };
        byte[] frame = new byte[14 + 2 + 2];
        ProtoManager.StructToBytes(header).CopyTo(frame, 0);
        // The CRC8 of header bytes 0 to 12 goes into byte 13.
        frame[13] = CRCCheck.GetCRC8(frame, 0, 13);
        frame[14] = 7;
        frame[15] = 9;
        // The CRC16 covers header and payload, bytes 0 to 15, and is stored low byte first in
        // bytes 16 and 17.
        ushort crc16 = CRCCheck.GetCRC16(frame, 0, 16);
        frame[16] = (byte)crc16;
        frame[17] = (byte)(crc16 >> 8);
        // Running each CRC over its data plus the stored CRC leaves 0, so a receiver can check a
        // block without splitting the checksum off.
        Assert.Equal(0, CRCCheck.GetCRC8(frame, 0, 14));
        Assert.Equal(0, CRCCheck.GetCRC16(frame, 0, frame.Length));
        // Flipping a single payload bit must break the frame check.
        frame[15] ^= 1;
        Assert.NotEqual(0, CRCCheck.GetCRC16(frame, 0, frame.Length));
    }

    [Fact]
    public void IdTablesMapAsTheCodeSays()
    {
        // The conversion goes both ways: 257, 273 and 279 map down to 41, 51 and 57; 51 and 47 map
        // up to 529 and 519; unmapped ids give -1.
        Assert.Equal(41, CommunicationUtility.TransfromCommunicationID(257));
        Assert.Equal(51, CommunicationUtility.TransfromCommunicationID(273));
        Assert.Equal(57, CommunicationUtility.TransfromCommunicationID(279));
        Assert.Equal(529, CommunicationUtility.TransfromCommunicationID(51));
        Assert.Equal(519, CommunicationUtility.TransfromCommunicationID(47));
        Assert.Equal(-1, CommunicationUtility.TransfromCommunicationID(264));
        Assert.Equal(-1, CommunicationUtility.TransfromCommunicationID(48));
        // The sampled ids give receiver types 1, 2 and 3, and an unlisted id gives 255.
        Assert.Equal(1, CommunicationUtility.GetReceiverType(17));
        Assert.Equal(2, CommunicationUtility.GetReceiverType(257));
        Assert.Equal(3, CommunicationUtility.GetReceiverType(535));
        Assert.Equal(255, CommunicationUtility.GetReceiverType(41));

        // In these samples simulator ids are robot ids plus 100: 13 becomes 113 and back.
        Assert.Equal(13, UserIDConvertor.GetRobotIdBySimulatorID(113));
        Assert.Equal(113, UserIDConvertor.GetSimulatorIdByRobotId(13));
        Assert.True(UserIDConvertor.BelongToSimulatorTeamRed(101));
        Assert.False(UserIDConvertor.BelongToSimulatorTeamRed(111));
        byte type = 0, id = 0;
        // Blue robot 6 splits into role Robot_RED5 and an id, and GetRobotUserID joins that pair
        // back into ROBOT_BLUE6.
        UserIDConvertor.GetRobotTypeAndID(UserID.ROBOT_BLUE6, ref type, ref id);
        Assert.Equal(RoleDef.Robot_RED5, type);
        Assert.Equal(UserID.ROBOT_BLUE6, UserIDConvertor.GetRobotUserID(type, id));
        Assert.Equal(UserID.ENV_MAINBUFF2, UserIDConvertor.GetRobotUserID(RoleDef.Env_MAINBUFF, 2));
        Assert.Equal(UserID.ENV_FIREPOINT1, UserIDConvertor.GetRobotUserID(RoleDef.Env_FIREPOINT, 1));
    }
}
