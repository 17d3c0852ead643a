/*
 * Round-trips net data through JSON. A client-var object serializes to a flat map of string values
 * with invariant decimal formatting and reads back unchanged. Sync-only data instead copies whole
 * through its data bundle.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class LocalDataTests
{
    [Fact]
    public void ClientVarFieldsSerializeAndDeserializeInTheInvariantCulture()
    {
        Time.deltaTime = 0.05f;
        RobotNetData sent = new RobotNetData { x = 1.5f };
        string json = sent.Serialize();
        Dictionary<string, string> fields = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        Assert.Equal(sent.clientList.Count, fields.Count);
        // The dot separator must hold whatever the machine's culture, so the text never depends on
        // locale settings.
        Assert.Equal("1.5", fields["x"]);

        RobotNetData received = new RobotNetData();
        received.Deserialize(json);
        Assert.Equal(1.5f, received.x);

        // Sync-only data sends nothing by itself but carries a whole snapshot.
        RuneNetData rune = new RuneNetData { rotate_speed = 12 };
        Assert.Null(rune.Serialize());
        RuneNetData copy = new RuneNetData();
        copy.SetDataBunlde(rune.GetDataBunlde());
        Assert.Equal(12, copy.rotate_speed);
    }
}
