/*
 * Lists the adapter protocol numbers with their names, and derives from each number whether it is
 * CAN, whether it uses 29-bit headers, and how long its header is.
 */
namespace OCTech.OBD2.Protocol;

public sealed record ObdProtocol(char Number, string Protocol)
{
    public static IReadOnlyList<ObdProtocol> All { get; } =
    [
        new('0', "Automatic"), new('1', "SAE J1850 PWM"), new('2', "SAE J1850 VPW"), new('3', "ISO 9141-2"), new('4', "ISO 14230-4 (KWP 5BAUD)"),
        new('5', "ISO 14230-4 (KWP FAST)"), new('6', "ISO 15765-4 (CAN 11/500)"), new('7', "ISO 15765-4 (CAN 29/500)"), new('8', "ISO 15765-4 (CAN 11/250)"),
        new('9', "ISO 15765-4 (CAN 29/250)"), new('A', "SAE J1939 (CAN 29/250)"), new('B', "USER1 CAN (11/125)"), new('C', "USER2 CAN (11/50)"),
    ];

    /// <summary>
    /// This relies on character order: '6' to '9' and every letter sort after '6', so protocols 6
    /// to C count as CAN.
    /// </summary>
    public bool IsCan => Number >= '6';

    public bool Is29Bit => Number is '7' or '9' or 'A';

    /// <summary>
    /// Header length is counted in hex characters: 6 for non-CAN protocols, 3 for 11-bit CAN and 8
    /// for 29-bit CAN.
    /// </summary>
    public int HeaderLength => !IsCan ? 6 : Is29Bit ? 8 : 3;

    public static ObdProtocol FromNumber(string number)
    {
        string n = number.Trim().ToUpperInvariant();
        // A leading 'A' on a two-character value is dropped, so "A6" resolves to protocol 6. A
        // lone "A" is kept as SAE J1939.
        if (n.Length == 2 && n[0] == 'A') n = n[1..];
        return All.FirstOrDefault(p => n.Length == 1 && p.Number == n[0]) ?? throw new FormatException($"Unknown protocol number \"{number}\".");
    }

    public override string ToString() => Protocol;
}
