/*
 * Shared enums: each PidRange value is the PID that precedes its block of 32 PIDs, and
 * TroubleCodeType lists three code kinds.
 */
namespace OCTech.OBD2.Type;

public enum PidRange : byte
{
    Pids_01_20 = 0x00,
    Pids_21_40 = 0x20,
    Pids_41_60 = 0x40,
    Pids_61_80 = 0x60,
    Pids_81_A0 = 0x80,
    Pids_A1_C0 = 0xA0,
    Pids_C1_E0 = 0xC0,
    Pids_E1_FF = 0xE0,
}

public enum TroubleCodeType
{
    Stored,
    Pending,
    Permanent,
}
