// Stand-in for an ELM327 Wi-Fi OBD-II adapter: a TCP server on 127.0.0.1 that answers AT commands and passes OBD requests to the simulated car.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Elm327Simulator;

public sealed class Elm327Server : IDisposable
{
    TcpListener? listener;
    CancellationTokenSource? stop;

    public SimulatedCar Car { get; set; } = new();

    public int Port { get; private set; }

    public void Start(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        stop = new CancellationTokenSource();
        _ = AcceptAsync(listener, stop.Token);
    }

    public void Stop()
    {
        stop?.Cancel();
        listener?.Stop();
        listener = null;
    }

    public void Dispose() => Stop();

    async Task AcceptAsync(TcpListener l, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await l.AcceptTcpClientAsync(ct); }
            catch (Exception) { return; }
            _ = Task.Run(() => ServeAsync(client, ct), CancellationToken.None);
        }
    }

    async Task ServeAsync(TcpClient client, CancellationToken ct)
    {
        using (client)
        {
            var stream = client.GetStream();
            var session = new Elm327Session(Car);
            var line = new StringBuilder();
            var buffer = new byte[512];
            try
            {
                int n;
                while ((n = await stream.ReadAsync(buffer, ct)) > 0)
                    for (int i = 0; i < n; i++)
                    {
                        char c = (char)buffer[i];
                        if (c == '\r')
                        {
                            string reply = session.Handle(line.ToString());
                            line.Clear();
                            await stream.WriteAsync(Encoding.ASCII.GetBytes(reply), ct);
                        }
                        else if (c != '\n') line.Append(c);
                    }
            }
            catch (Exception e) when (e is IOException or OperationCanceledException or SocketException) { }
        }
    }
}

sealed class Elm327Session(SimulatedCar car)
{
    const string Version = "ELM327 v1.5";
    static readonly string[] Protocols = ["AUTO", "SAE J1850 PWM", "SAE J1850 VPW", "ISO 9141-2", "ISO 14230-4 (KWP 5BAUD)", "ISO 14230-4 (KWP FAST)",
        "ISO 15765-4 (CAN 11/500)", "ISO 15765-4 (CAN 29/500)", "ISO 15765-4 (CAN 11/250)", "ISO 15765-4 (CAN 29/250)", "SAE J1939 (CAN 29/250)", "USER1 CAN (11/125)", "USER2 CAN (11/50)"];
    bool echo = true, linefeeds, spaces = true, headers, connected;
    int protocol, header = 0x7DF;
    string last = "";

    public string Handle(string raw)
    {
        string cmd = raw.Replace(" ", "").ToUpperInvariant();
        if (cmd.Length == 0) cmd = last;
        else last = cmd;
        bool echoed = echo;
        var lines = cmd.StartsWith("AT") ? [At(cmd[2..])] : Obd(cmd);
        string eol = linefeeds ? "\r\n" : "\r";
        var sb = new StringBuilder();
        if (echoed) sb.Append(raw).Append(eol);
        foreach (string l in lines) sb.Append(l).Append(eol);
        return sb.Append(eol).Append('>').ToString();
    }

    string At(string a)
    {
        switch (a)
        {
            case "Z" or "WS" or "D":
                echo = spaces = true; linefeeds = headers = connected = false; header = 0x7DF;
                return a == "D" ? "OK" : Version;
            case "I": return Version;
            case "@1": return "OBDII to RS232 Interpreter";
            // This stub always reports 14.1V, while a real ELM327 reports the voltage it measures
            // at the OBD connector.
            case "RV": return "14.1V";
            case "DP": return (protocol == 0 ? "AUTO" + (connected ? ", " + Protocols[6] : "") : Protocols[protocol]);
            case "DPN": return protocol == 0 ? (connected ? "A6" : "0") : protocol.ToString("X");
            case "PC": connected = false; return "OK";
            case "E0" or "E1": echo = a[1] == '1'; return "OK";
            case "L0" or "L1": linefeeds = a[1] == '1'; return "OK";
            case "S0" or "S1": spaces = a[1] == '1'; return "OK";
            case "H0" or "H1": headers = a[1] == '1'; return "OK";
            // These commands are acknowledged but change nothing here. On a real ELM327 they
            // change adaptive timing, CAN formatting, memory use and allowed message length.
            case "AT0" or "AT1" or "AT2" or "CAF0" or "CAF1" or "M0" or "M1" or "AL" or "NL": return "OK";
        }
        if ((a.StartsWith("SP") || a.StartsWith("TP")) && a[2..].TrimStart('A') is { Length: 1 } p && int.TryParse(p, System.Globalization.NumberStyles.HexNumber, null, out int n) && n <= 0xC)
        {
            protocol = n;
            connected = false;
            return "OK";
        }
        if (a.StartsWith("ST") && a.Length == 4) return "OK";
        if (a.StartsWith("SH") && int.TryParse(a[2..], System.Globalization.NumberStyles.HexNumber, null, out int h)) { header = h; return "OK"; }
        return "?";
    }

    List<string> Obd(string cmd)
    {
        if (cmd.Length < 2 || !cmd.All(Uri.IsHexDigit)) return ["?"];
        if (cmd.Length % 2 == 1) cmd = cmd[..^1];
        // In this stub only automatic search and protocol 6 reach the car. A real adapter connects
        // on whichever protocol the vehicle uses.
        if (protocol is not (0 or 6)) return ["UNABLE TO CONNECT"];
        byte[] req = Convert.FromHexString(cmd);
        var lines = new List<string>();
        if (!connected && protocol == 0) lines.Add("SEARCHING...");
        connected = true;
        int[] ecus = header switch { 0x7DF => [0x7E8, 0x7E9], 0x7E0 => [0x7E8], 0x7E1 => [0x7E9], _ => [] };
        int before = lines.Count;
        foreach (int ecu in ecus)
            if (car.Answer(ecu, req) is { } payload) lines.AddRange(Frames(ecu, payload));
        if (lines.Count == before) lines.Add("NO DATA");
        return lines;
    }

    IEnumerable<string> Frames(int ecu, byte[] data)
    {
        if (!headers && data.Length <= 7) { yield return Hex(data); yield break; }
        if (data.Length <= 7) { yield return Line(ecu, [(byte)data.Length, .. data, .. new byte[7 - data.Length]]); yield break; }
        if (!headers) yield return data.Length.ToString("X3");
        var first = data[..6];
        yield return headers ? Line(ecu, [(byte)(0x10 | data.Length >> 8), (byte)data.Length, .. first]) : "0: " + Hex(first);
        for (int i = 6, seq = 1; i < data.Length; i += 7, seq++)
        {
            byte[] chunk = [.. data[i..Math.Min(i + 7, data.Length)], .. new byte[Math.Max(0, i + 7 - data.Length)]];
            yield return headers ? Line(ecu, [(byte)(0x20 | seq & 0x0F), .. chunk]) : $"{seq & 0x0F:X}: " + Hex(chunk);
        }
    }

    string Line(int ecu, byte[] bytes) => ecu.ToString("X3") + (spaces ? " " : "") + Hex(bytes);

    string Hex(byte[] bytes) => string.Join(spaces ? " " : "", bytes.Select(b => b.ToString("X2")));
}
