/*
 * Plays a short match twice through the main loop, first with RecordSystem's recording off and
 * then on, inside a fresh temporary working directory. It then parses the single JSON file that
 * appears under Record and checks its clock samples, the posted shot and the result message. The
 * finally block switches recording off, resets the loop, and restores and deletes the directory,
 * since all of these are process-wide.
 */
using System.IO;
using System.Linq;
using common;
using JsonData;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class RecordingTests
{
    [Fact]
    public void RecordsClockShotAndResultAndSavesThemOnlyWhileRecordingIsOn()
    {
        EngineLoop.Reset();
        Game.Start();
        string cwd = Directory.GetCurrentDirectory();
        string dir = Directory.CreateTempSubdirectory().FullName;
        // Record is checked relative to the working directory, so the test runs in its own
        // temporary folder.
        Directory.SetCurrentDirectory(dir);
        try
        {
            Scene.Build();
            ClientDataManager.Instance.GameLeftTime = 300;

            RecordSystem.Instance.IsRecordGameData = false;
            PlayMatch();
            // With recording off, not even the folder may be created.
            Assert.False(Directory.Exists("Record"));

            RecordSystem.Instance.IsRecordGameData = true;
            PlayMatch();
            // Single demands exactly one saved file.
            GameData saved = JsonConvert.DeserializeObject<GameData>(File.ReadAllText(Directory.GetFiles("Record").Single()));
            JsonSingleData[] items = saved.PerFrameData.SelectMany(f => f.item).ToArray();

            JsonSingleData[] clock = items.Where(i => i.type == (int)SingleGameObjectType.TimeStamp).ToArray();
            Assert.Equal(10, clock.Length);
            JsonGameTimeData sample = JsonConvert.DeserializeObject<JsonGameTimeData>(clock[0].content);
            // A clock sample carries its item's time, and the 300 s left time comes out as 300000.
            Assert.Equal((clock[0].time, 120000, 300000), (sample.time, sample.passtime, sample.lefttime));

            JsonBulletData shot = JsonConvert.DeserializeObject<JsonBulletData>(items.Single(i => i.type == (int)SingleGameObjectType.Bullet).content);
            Assert.Equal((103, 2f, 20f), (shot.id, shot.position.y, shot.speed.z));

            JsonSingleData endItem = items.Single(i => i.type == (int)SingleGameObjectType.EndGame);
            JsonGameEndData end = JsonConvert.DeserializeObject<JsonGameEndData>(endItem.content);
            // The result is stamped with a positive time, and that time is the same in its content
            // and in its item.
            Assert.True(end.time > 0 && end.time == endItem.time);
            Assert.Equal((77L, 20, 20, 1500), (end.GameID, end.RobotsInfo.Length, end.RobotsInfo[19].RobotID, end.RobotsInfo[19].CurHP));
        }
        finally
        {
            RecordSystem.Instance.IsRecordGameData = false;
            EngineLoop.Reset();
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// One second of frames, a shot and the result message, as the game and the network link post them.
    /// </summary>
    static void PlayMatch()
    {
        // Twenty 0.05 s frames make one second of game time.
        for (int i = 0; i < 20; i++)
        {
            Game.Frame(0.05f);
        }
        ThreadPool.MainLoop.PostEvent(new RecordBulletShootEvent
        {
            bulletID = 103,
            pos = new Json3DPoint(1, 2, 3),
            rot = new Json4DPoint(0, 0, 0, 0),
            velocity = new Json3DPoint(0, 0, 20),
        });
        ResultDataInfo result = new ResultDataInfo
        {
            GameID = 77,
            gameOverReason = new byte[512],
            startTime = new byte[64],
            records = new int[7],
            RobotsInfo = Enumerable.Range(1, 20).Select(id => new RobotDataInfo { RobotID = id, CurHP = 1500 }).ToArray(),
        };
        // This is posted as a received ResultDataAck; the frame after it lets the main loop handle
        // both posted events.
        ThreadPool.MainLoop.PostEvent(new RecvProtoEvent(ProtoDef.ResultDataAck) { proto = result });
        Game.Frame(0.05f);
    }
}
