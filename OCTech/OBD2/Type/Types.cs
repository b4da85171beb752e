namespace OCTech.OBD2.Type;

/// <summary>The ranges of mode 01 PIDs whose support an ECU reports in one bitmap; the value is the PID that asks for it.</summary>
public enum SaeErrorType : byte
{
    /// <summary>PIDs 01-20, asked with PID 00.</summary>
    Pids_01_20 = 0x00,
    /// <summary>PIDs 21-40, asked with PID 20.</summary>
    Pids_21_40 = 0x20,
    /// <summary>PIDs 41-60, asked with PID 40.</summary>
    Pids_41_60 = 0x40,
    /// <summary>PIDs 61-80, asked with PID 60.</summary>
    Pids_61_80 = 0x60,
    /// <summary>PIDs 81-A0, asked with PID 80.</summary>
    Pids_81_A0 = 0x80,
    /// <summary>PIDs A1-C0, asked with PID A0.</summary>
    Pids_A1_C0 = 0xA0,
    /// <summary>PIDs C1-E0, asked with PID C0.</summary>
    Pids_C1_E0 = 0xC0,
    /// <summary>PIDs E1-FF, asked with PID E0.</summary>
    Pids_E1_FF = 0xE0,
}

/// <summary>The kind of a diagnostic trouble code, by the service that reports it.</summary>
public enum TroubleCodeType
{
    /// <summary>Confirmed code (mode 03); it may light the MIL.</summary>
    Stored,
    /// <summary>Pending code (mode 07): seen in the current or last drive cycle, not yet confirmed.</summary>
    Pending,
    /// <summary>Permanent code (mode 0A): stays until the ECU itself sees the fault gone; a clear does not remove it.</summary>
    Permanent,
}
