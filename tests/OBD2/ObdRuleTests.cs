/*
 * Unit-tests the OBD-II decoding rules directly, with no session or UI. It covers trouble-code
 * bytes and lists, fallback descriptions, standard PID formulas at their byte limits, and unit
 * conversion. It also covers compression-ignition monitor status, user formula parsing and
 * evaluation, ELM327 response framing and VIN decoding.
 */
using OCTech.OBD2.Adapters;
using OCTech.OBD2.Meters;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Primitives;
using OCTech.OBD2.Protocol;
using OCTech.OBD2.TroubleCodes;
using OCTech.OBD2.Units;

namespace OBDFusion.Tests;

public sealed class ObdRuleTests
{
    [Theory]
    [InlineData(0x3A, 0xBC, "P3ABC")]
    public void Dtc_bytes_decode_to_system_letter_and_digits(byte a, byte b, string code) => Assert.Equal(code, TroubleCode.Decode(a, b));

    [Fact]
    public void Dtc_list_skips_the_can_count_byte_and_empty_slots() =>
        Assert.Equal(["P0171", "U0100"], TroubleCode.DecodeAll([0x03, 0x01, 0x71, 0x00, 0x00, 0xC1, 0x00], hasCount: true));

    [Theory]
    [InlineData("P1234", "Manufacturer-specific code (powertrain)")]
    [InlineData("P0299", "Powertrain: Fuel and air metering (injector circuit)")]
    [InlineData("C0999", "Chassis: generic code")]
    public void Dtc_descriptions_fall_back_to_the_code_range(string code, string description) => Assert.Equal(description, TroubleCodeDescriptions.Describe(code));

    [Theory]
    [InlineData(0x0C, new byte[] { 0xFF, 0xFF }, 16383.75)]
    [InlineData(0x05, new byte[] { 0x00 }, -40)]
    [InlineData(0x0E, new byte[] { 0xFF }, 63.5)]
    [InlineData(0x32, new byte[] { 0x80, 0x00 }, -8192)]
    public void Pid_formulas_hold_at_edge_values(int pid, byte[] data, double expected) => Assert.Equal(expected, StandardPIDs.Get(pid)!.Evaluate(data), 6);

    [Fact]
    public void Units_convert_by_factor_and_offset_and_the_unit_system_converts_only_its_categories()
    {
        var (value, unit) = UnitSystem.Imperial.Convert(90, Unit.Celsius);
        // 90 °C * 1.8 + 32 = 194 °F; rounding absorbs floating-point error.
        Assert.Equal((194.0, Unit.Fahrenheit), (Math.Round(value, 9), unit));
        // Percent lies outside the imperial system's categories and passes through unchanged,
        // while converting between unrelated units throws.
        Assert.Equal((40.0, Unit.Percent), UnitSystem.Imperial.Convert(40, Unit.Percent));
        Assert.Throws<ArgumentException>(() => Unit.Celsius.ConvertTo(1, Unit.Psi));
    }

    [Fact]
    public void Monitor_status_of_a_compression_ignition_engine_decodes_its_own_readiness_monitors()
    {
        var diesel = MonitorStatus.Decode([0x00, 0x19, 0x41, 0x40]);
        Assert.True(diesel.IsCompressionIgnition);
        Assert.Equal(["Misfire", "PM filter"], diesel.Incomplete.Select(m => m.Name));
    }

    [Theory]
    [InlineData("signed(A)*0.5", new byte[] { 0xFE }, -1)]
    [InlineData("signed(A*256+B)", new byte[] { 0xFF, 0x38 }, -200)]
    [InlineData("signed(A*256+B)", new byte[] { 0x00, 0xC8 }, 200)]
    [InlineData("bit(B,7)+(A>>4&0x0F)", new byte[] { 0xF0, 0x80 }, 16)]
    [InlineData("-A^2+max(B,C)%3", new byte[] { 3, 4, 5 }, -7)]
    public void User_pid_formulas_evaluate(string formula, byte[] data, double expected) =>
        Assert.Equal(expected, new AdvancedUserPID("x", 0x22, 0xF40D, formula).Evaluate(data), 6);

    [Theory]
    [InlineData("A*(B")]
    [InlineData("foo(A)")]
    [InlineData("2 3")]
    public void Bad_user_pid_formulas_are_rejected(string formula) => Assert.Throws<FormatException>(() => Formula.Compile(formula, out _));

    [Fact]
    public void User_pid_needs_the_bytes_its_formula_reads() =>
        Assert.Throws<FormatException>(() => new AdvancedUserPID("x", 1, 0x0C, "C*2").Evaluate([1, 2]));

    [Fact]
    public void Adapter_output_joins_29_bit_multi_frame_and_legacy_lines()
    {
        // The first frame declares 0x14 = 20 payload bytes, and the consecutive frames are joined
        // under the one 29-bit header.
        var can29 = Elm327Adapter.Parse(["18DAF1101014490201314731", "18DAF110215A44355354344D", "18DAF1102246313233343536"], ObdProtocol.FromNumber("A7"));
        Assert.Equal("18DAF110", can29.Single().Ecu);
        Assert.Equal(20, can29[0].Data.Length);
        var legacy = Elm327Adapter.Parse(["48 6B 10 43 01 33 04 42 00 00 B0", "48 6B 10 43 03 00 00 00 00 00 C1"], ObdProtocol.FromNumber("3"));
        // The two legacy lines come from one sender and join into a single response; Data[1..]
        // drops the leading service byte, and zero pairs are skipped.
        Assert.Equal(["P0133", "P0442", "P0300"], TroubleCode.DecodeAll(legacy.Single().Data[1..], hasCount: false));
    }

    [Fact]
    public void Vin_names_make_and_model_year()
    {
        Assert.Equal("Chevrolet", Vin.GetMake("1G1ZD5ST4MF123456"));
        // 1G1 maps to Chevrolet, and the tenth character M is the model-year code for 2021.
        Assert.Equal(2021, Vin.GetModelYear("1G1ZD5ST4MF123456"));
        Assert.Equal("Unknown", Vin.GetMake("XX0000000000000000"));
    }
}
