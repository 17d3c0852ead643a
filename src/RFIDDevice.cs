using UnityEngine;

/// <summary>
/// An RFID card on the field: what a robot standing on it reports to the referee.
/// </summary>
public class RFIDDevice : MonoBehaviour
{
    public byte CardType;
    public byte CardId;
    public byte effect;
    public byte data0;
}
