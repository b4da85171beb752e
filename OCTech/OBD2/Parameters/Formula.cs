/*
 * Compiles a formula written as text into a delegate that computes a value from a response's data
 * bytes. The parser works by recursive descent. Compile starts at Binary(0), which climbs the
 * precedence levels from `|` (loosest) to `* / %` (tightest). Unary handles signs and `^`, and
 * Primary handles parentheses, numbers, byte letters and functions. Each construct becomes a
 * closure over its operands' closures, so the text is parsed once and each evaluation only runs
 * delegates. While parsing, MaxByte records the highest byte letter seen, and Compile turns it
 * into bytesUsed.
 */
using System.Globalization;

namespace OCTech.OBD2.Parameters;

public static class Formula
{
    public static Func<IReadOnlyList<byte>, double> Compile(string text, out int bytesUsed)
    {
        var parser = new Parser(text ?? "");
        var f = parser.Binary(0);
        parser.Skip();
        // Binary(0) stops at the first token it cannot use, so any leftover non-space text here is
        // an error rather than being silently ignored.
        if (parser.Pos < parser.Text.Length) throw parser.Error("unexpected '" + parser.Text[parser.Pos] + "'");
        // If no byte letter appears, MaxByte stays -1 and bytesUsed is 0. For "A*256+B", MaxByte
        // is 1, so bytesUsed is 2.
        bytesUsed = parser.MaxByte + 1;
        return f;
    }

    sealed class Parser(string text)
    {
        /// <summary>
        /// Each inner array is one precedence level, with index 0 binding loosest. `|`, `&amp;` and
        /// the shifts truncate their operands to long, and a shift count is cast to int.
        /// </summary>
        static readonly string[][] Levels = [["|"], ["&"], ["<<", ">>"], ["+", "-"], ["*", "/", "%"]];
        public readonly string Text = text;
        /// <summary>
        /// ByteReads counts every byte-letter reference, including repeats. Primary uses it to size
        /// signed().
        /// </summary>
        public int Pos, MaxByte = -1, ByteReads;

        public FormatException Error(string what) => new($"Formula error at position {Pos + 1}: {what}.");

        public void Skip() { while (Pos < Text.Length && char.IsWhiteSpace(Text[Pos])) Pos++; }

        bool Take(string token)
        {
            Skip();
            if (string.CompareOrdinal(Text, Pos, token, 0, token.Length) != 0) return false;
            Pos += token.Length;
            return true;
        }

        public Func<IReadOnlyList<byte>, double> Binary(int level)
        {
            if (level == Levels.Length) return Unary();
            var left = Binary(level + 1);
            // Each operator of this level is tried in order, and Take consumes the one that
            // matches. The loop folds to the left, so "10-2-3" evaluates as (10-2)-3 = 5.
            while (Levels[level].FirstOrDefault(Take) is { } op)
            {
                // The current left delegate is copied so the new closure captures this value, not
                // the variable that the next loop pass reassigns.
                var l = left;
                var r = Binary(level + 1);
                left = op switch
                {
                    "|" => d => (long)l(d) | (long)r(d),
                    "&" => d => (long)l(d) & (long)r(d),
                    "<<" => d => (long)l(d) << (int)r(d),
                    ">>" => d => (long)l(d) >> (int)r(d),
                    "+" => d => l(d) + r(d),
                    "-" => d => l(d) - r(d),
                    "*" => d => l(d) * r(d),
                    "/" => d => l(d) / r(d),
                    _ => d => l(d) % r(d),
                };
            }
            return left;
        }

        Func<IReadOnlyList<byte>, double> Unary()
        {
            // A sign applies to a whole Unary, and `^` is parsed inside it. So "-2^2" becomes
            // -(2^2) = -4, and "2^3^2" groups to the right as 2^9 = 512.
            if (Take("-")) { var u = Unary(); return d => -u(d); }
            if (Take("+")) return Unary();
            var b = Primary();
            if (!Take("^")) return b;
            var e = Unary();
            return d => Math.Pow(b(d), e(d));
        }

        Func<IReadOnlyList<byte>, double> Primary()
        {
            Skip();
            if (Take("("))
            {
                var inner = Binary(0);
                return Take(")") ? inner : throw Error("')' expected");
            }
            int start = Pos;
            // Hex literals are parsed as long and stored as double. The digits are read from just
            // after the two-character prefix.
            if (Take("0x") || Take("0X"))
            {
                while (Pos < Text.Length && Uri.IsHexDigit(Text[Pos])) Pos++;
                if (Pos == start + 2) throw Error("hex digits expected");
                double hex = long.Parse(Text.AsSpan(start + 2, Pos - start - 2), NumberStyles.HexNumber);
                return _ => hex;
            }
            while (Pos < Text.Length && (char.IsDigit(Text[Pos]) || Text[Pos] == '.')) Pos++;
            if (Pos > start)
            {
                double n = double.TryParse(Text.AsSpan(start, Pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : throw Error("bad number");
                return _ => n;
            }
            while (Pos < Text.Length && char.IsLetter(Text[Pos])) Pos++;
            string name = Text[start..Pos];
            // A single upper-case letter maps to a byte index: 'A' is 0 and 'C' is 2. A lone
            // lower-case letter is treated as a function name instead.
            if (name.Length == 1 && char.IsUpper(name[0]))
            {
                int index = name[0] - 'A';
                MaxByte = Math.Max(MaxByte, index);
                ByteReads++;
                // The index is checked against the actual data only when the formula runs, so a
                // short answer throws at evaluation time, not at compile time.
                return d => index < d.Count ? d[index] : throw new FormatException($"The formula reads byte {name}, but the answer has {d.Count} data bytes.");
            }
            if (name.Length == 0) throw Error(Pos < Text.Length ? "unexpected '" + Text[Pos] + "'" : "value expected");
            if (!Take("(")) throw Error($"unknown name '{name}'");
            // This snapshot of ByteReads lets the function count how many byte letters its own
            // arguments read.
            int reads = ByteReads;
            var args = new List<Func<IReadOnlyList<byte>, double>> { Binary(0) };
            while (Take(",")) args.Add(Binary(0));
            if (!Take(")")) throw Error("')' expected");
            var a = args[0];
            var b = args.Count > 1 ? args[1] : null;
            // If the arguments read more than one byte letter, signed() uses 16 bits. So
            // signed(A*256+B) reads two letters and is treated as a short, while signed(A) is
            // treated as an sbyte unless its value exceeds 255.
            bool word = ByteReads - reads > 1;
            // Matching is on the lower-cased name and the argument count together, so a known
            // function with the wrong number of arguments throws at compile time. bit(x,n) yields
            // (x >> n) & 1.
            return (name.ToLowerInvariant(), args.Count) switch
            {
                ("bit", 2) => d => ((long)a(d) >> (int)b!(d)) & 1,
                ("signed", 1) => d => { double x = a(d); return word || x > 255 ? (short)(ushort)x : (sbyte)(byte)x; },
                ("min", 2) => d => Math.Min(a(d), b!(d)),
                ("max", 2) => d => Math.Max(a(d), b!(d)),
                ("abs", 1) => d => Math.Abs(a(d)),
                ("round", 1) => d => Math.Round(a(d)),
                ("sqrt", 1) => d => Math.Sqrt(a(d)),
                _ => throw Error($"unknown function {name} with {args.Count} argument(s)"),
            };
        }
    }
}
