/*
 * Computes a 64-bit value from this assembly's identity and type metadata tokens, caches it in
 * enciphered form, and returns it only to callers inside this assembly. ComputeIntegrity checks
 * the caller, then under a lock asks StoredKeyState for the cached value; on zero it hashes the
 * public key token, the assembly name and an interleave of a type token with a seed from the
 * HashSeed classes, XORs in a constant and stores the result. StoredKeyState keeps the value as
 * two halves enciphered with XTEA-style rounds, and both of its methods repeat the caller checks.
 * The NoInlining attributes keep the stack depths these checks count on fixed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

/// <summary>
/// Holds an index and a used flag; both fields are private, and no member shown here reads or
/// writes them.
/// </summary>
internal sealed class SlotInfo {
    private int index;
    private bool used;

    public SlotInfo() {
    }
}

internal static class IntegrityChecker {
    /// <summary>
    /// The shared cache, holding the value enciphered; it also serves as the lock, so only one
    /// thread at a time computes and stores the value.
    /// </summary>
    private static StoredKeyState state = new StoredKeyState();

    /// <summary>
    /// Returns 0 unless the calling assembly is this one and the stack check passes. The first
    /// successful call computes and stores the value, and later calls only decipher it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long ComputeIntegrity() {
        if (!ReferenceEquals(Assembly.GetCallingAssembly(), typeof(IntegrityChecker).Assembly) || !VerifyCaller()) {
            return 0L;
        }
        ulong hash;
        List<byte> bytes;
        long value;
        byte[] keyToken;
        int index, typeToken, seed;
        AssemblyName name;
        Assembly assembly;
        int count;
        long result;
        StoredKeyState lockObject;
        // The object locked is kept in lockObject so that the finally block releases exactly that
        // object.
        Monitor.Enter(lockObject = state);
        try {
            value = state.LoadState();
            // The StoredKeyState constructor stores 0, so zero here means nothing has been
            // computed yet; a result that is itself zero would be recomputed on every call.
            if (value == 0L) {
                assembly = Assembly.GetExecutingAssembly();
                bytes = new List<byte>();
                try {
                    name = assembly.GetName();
                } catch {
                    name = new AssemblyName(assembly.FullName);
                }
                keyToken = name.GetPublicKeyToken();
                // An empty token is treated like null, so an assembly without a strong name adds
                // no key bytes.
                if (keyToken != null && keyToken.Length == 0) {
                    keyToken = null;
                }
                if (keyToken != null) {
                    bytes.AddRange(keyToken);
                }
                bytes.AddRange(Encoding.Unicode.GetBytes(name.Name));
                typeToken = GetToken(typeof(IntegrityChecker));
                seed = HashSeedF.ComputeSeedF();
                // Bytes of the type token t and seed s are interleaved as t>>24, s>>24, t>>8, s,
                // t>>16, s>>16, t, s>>8, each cast keeping only the low 8 bits.
                bytes.Add((byte)(typeToken >> 24));
                bytes.Add((byte)(seed >> 24));
                bytes.Add((byte)(typeToken >> 8));
                bytes.Add((byte)seed);
                bytes.Add((byte)(typeToken >> 16));
                bytes.Add((byte)(seed >> 16));
                bytes.Add((byte)typeToken);
                bytes.Add((byte)(seed >> 8));
                count = bytes.Count;
                hash = 0ul;
                // Each byte is added in, then mixed by a shift-add of 20 and an xor-shift of 12,
                // with ulong arithmetic wrapping on overflow; each byte is zeroed once it has been
                // used.
                for (index = 0; index != count; index++) {
                    hash += bytes[index];
                    hash += hash << 20;
                    hash ^= hash >> 12;
                    bytes[index] = (byte)0;
                }
                // A final three-step shift mix after the loop spreads the last bytes' influence
                // across all 64 bits.
                hash += hash << 6;
                hash ^= hash >> 22;
                hash += hash << 30;
                value = unchecked((long)hash);
                // The value stored and returned is the hash XORed with this fixed constant, not
                // the raw hash.
                value ^= -22284250051723858L;
                state.StoreState(value);
            }
            result = value;
        } finally {
            Monitor.Exit(lockObject);
        }
        return result;
    }

    /// <summary>
    /// Adds a stack frame between the checked method and IsCalledFromOwnAssembly, which the frame
    /// index 3 there depends on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool VerifyCaller() {
        if (!IsCalledFromOwnAssembly()) {
            return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsCalledFromOwnAssembly() {
        var trace = new StackTrace();
        // Frame 0 is IsCalledFromOwnAssembly, frame 1 is VerifyCaller, frame 2 is
        // ComputeIntegrity, LoadState or StoreState, and frame 3 is whatever called that method.
        StackFrame frame = trace.GetFrame(3);
        MethodBase method = frame == null ? null : frame.GetMethod();
        Type declaringType = ReferenceEquals(method, null) ? null : method.DeclaringType;
        // The check fails for a frame declared by RuntimeMethodHandle, for a missing frame, method
        // or declaring type, and for a type from another assembly.
        if (ReferenceEquals(declaringType, typeof(RuntimeMethodHandle))) {
            return false;
        }
        if (ReferenceEquals(declaringType, null)) {
            return false;
        }
        if (!ReferenceEquals(declaringType.Assembly, typeof(IntegrityChecker).Assembly)) {
            return false;
        }
        return true;
    }

    private static int GetToken(Type type) {
        return type.MetadataToken;
    }

    /// <summary>
    /// The HashSeed classes derive ints only from metadata tokens of these nested types. F calls A,
    /// A calls C, C calls D and B, D calls B, and B calls E, which only reads tokens, so the calls
    /// end and the seed is fixed for a given build.
    /// </summary>
    private sealed class HashSeedA {
        public HashSeedA() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeedA() {
            return HashMixer.MixA(GetToken(typeof(HashSeedA)), HashMixer.MixC(HashMixer.MixB(GetToken(typeof(HashSeedC)), GetToken(typeof(HashSeedF))), HashMixer.MixC(GetToken(typeof(HashSeedD)) ^ 2047164958, HashSeedC.ComputeSeedC())));
        }
    }

    /// <summary>
    /// Three wrapping int mixes. Subtraction binds tighter than XOR, so MixA is left ^ (right - c),
    /// MixB is (left - c1) ^ (right - c2), and MixC is left ^ ((right - c) ^ (left - right)).
    /// </summary>
    private static class HashMixer {
        internal static int MixA(int left, int right) {
            return unchecked(left ^ right - 2045778257);
        }

        internal static int MixB(int left, int right) {
            return unchecked(left - 1013474483 ^ right - 1179227199);
        }

        internal static int MixC(int left, int right) {
            return unchecked(left ^ (right - 1631591857 ^ left - right));
        }
    }

    /// <summary>
    /// Keeps a 64-bit value as two int halves enciphered under a fixed four-word key; the
    /// constructor stores 0, so LoadState yields 0 until ComputeIntegrity stores a value.
    /// </summary>
    private sealed class StoredKeyState {
        private int low;
        private int high;

        internal StoredKeyState() {
            StoreState(0L);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long LoadState() {
            // A caller outside this assembly, or one that fails the stack check, gets a fixed
            // nonzero value instead of the deciphered state.
            if (!ReferenceEquals(Assembly.GetCallingAssembly(), typeof(StoredKeyState).Assembly)) {
                return 2918384L;
            }
            if (!VerifyCaller()) {
                return 2918384L;
            }
            int[] key = new int[4];
            key[3] = 0x44444444;
            key[1] = 0x22222222;
            key[2] = 0x33333333;
            key[0] = 0x11111111;
            int v0 = low;
            int v1 = high;
            int sum, i, round;
            ulong result;
            int delta = -1640531527;
            // The starting sum is 32 times delta wrapped to 32 bits: 32 x 0x9E3779B9 =
            // 0x13C6EF3720, whose low 32 bits, 0xC6EF3720, equal -957401312, so the rounds below
            // run StoreState's rounds backward.
            sum = -957401312;
            unchecked {
                for (round = 0; round != 32; round++) {
                    // Each round undoes one StoreState round in reverse order: v1 first with the
                    // key index from sum >> 11 & 3, then sum steps back by delta, then v0 with sum
                    // & 3.
                    v1 -= (v0 << 4 ^ v0 >> 5) + v0 ^ sum + key[sum >> 11 & 3];
                    sum -= delta;
                    v0 -= (v1 << 4 ^ v1 >> 5) + v1 ^ sum + key[sum & 3];
                }
                // Key words are cleared once they have been used in both directions.
                for (i = 0; i != 4; i++) {
                    key[i] = 0;
                }
                // v1 becomes the high half; v0 goes through uint so it is not sign-extended, so v0
                // = -1 contributes 0xFFFFFFFF and not all 64 bits set.
                result = (ulong)v1 << 32;
                result |= (uint)v0;
                return (long)result;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void StoreState(long value) {
            // On a failed caller check the call returns silently and the stored halves keep their
            // previous value.
            if (!ReferenceEquals(Assembly.GetCallingAssembly(), typeof(StoredKeyState).Assembly)) {
                return;
            }
            if (!VerifyCaller()) {
                return;
            }
            int[] key = new int[4];
            key[1] = 0x22222222;
            key[0] = 0x11111111;
            key[2] = 0x33333333;
            key[3] = 0x44444444;
            int v0, v1, sum, i, round;
            int delta = -1640531527;
            // The low 32 bits go to v0 and the high 32 bits to v1, matching how LoadState rebuilds
            // the value.
            v0 = (int)value;
            v1 = (int)(value >> 32);
            sum = 0;
            unchecked {
                // 32 rounds, with sum growing by delta each round; v0 uses key word sum & 3 before
                // the step, and v1 uses sum >> 11 & 3 after it.
                for (round = 0; round != 32; round++) {
                    v0 += (v1 << 4 ^ v1 >> 5) + v1 ^ sum + key[sum & 3];
                    sum += delta;
                    v1 += (v0 << 4 ^ v0 >> 5) + v0 ^ sum + key[sum >> 11 & 3];
                }
            }
            for (i = 0; i != 4; i++) {
                key[i] = 0;
            }
            // Only the enciphered halves are kept, so the plain value never sits in a field.
            low = v0;
            high = v1;
        }
    }

    private sealed class HashSeedB {
        public HashSeedB() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeedB() {
            return HashMixer.MixA(GetToken(typeof(HashSeedD)), GetToken(typeof(HashSeedE)) ^ HashMixer.MixB(GetToken(typeof(HashSeedB)), HashMixer.MixC(GetToken(typeof(HashSeedA)), HashSeedE.ComputeSeedE())));
        }
    }

    private sealed class HashSeedC {
        public HashSeedC() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeedC() {
            return HashMixer.MixB(HashMixer.MixB(HashSeedD.ComputeSeedD(), HashMixer.MixA(GetToken(typeof(HashSeedC)), HashSeedB.ComputeSeedB())), GetToken(typeof(HashSeedA)));
        }
    }

    private sealed class HashSeedD {
        public HashSeedD() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeedD() {
            return unchecked(HashMixer.MixC(HashMixer.MixA(HashSeedB.ComputeSeedB() ^ 527758446, GetToken(typeof(HashSeedE))), HashMixer.MixB(GetToken(typeof(HashSeedF)) ^ GetToken(typeof(HashSeedA)), 1582760219)));
        }
    }

    private sealed class HashSeedE {
        public HashSeedE() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeedE() {
            return HashMixer.MixC(GetToken(typeof(HashSeedE)), HashMixer.MixA(GetToken(typeof(HashSeedF)), HashMixer.MixB(GetToken(typeof(HashSeedB)), HashMixer.MixC(GetToken(typeof(HashSeedD)), HashMixer.MixA(GetToken(typeof(HashSeedC)), GetToken(typeof(HashSeedA)))))));
        }
    }

    private sealed class HashSeedF {
        public HashSeedF() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeSeedF() {
            return HashMixer.MixC(HashMixer.MixB(GetToken(typeof(HashSeedB)), HashMixer.MixC(GetToken(typeof(HashSeedF)), GetToken(typeof(HashSeedC)))), HashSeedA.ComputeSeedA());
        }
    }
}

/// <summary>
/// Holds a uint as a VariantBase with type code 5, converting from boxed values and from other
/// numeric nodes.
/// </summary>
internal sealed class UInt32ValueNode : VariantBase {
    private uint value;

    public UInt32ValueNode() {
    }

    public uint GetUInt32() {
        return value;
    }

    public void SetUInt32(uint newValue) {
        value = newValue;
    }

    public override object GetBoxedValue() {
        return GetUInt32();
    }

    /// <summary>
    /// Boxed short, int, long, ulong, float and double are narrowed by explicit cast, so in an
    /// unchecked context -1 becomes 4294967295. Any other type goes through Convert.ToUInt32, which
    /// throws OverflowException when the value is out of range.
    /// </summary>
    public override void SetValue2(object boxed) {
        if (boxed is short) { SetUInt32((uint)(short)boxed); return; }
        if (boxed is int) { SetUInt32((uint)(int)boxed); return; }
        if (boxed is long) { SetUInt32((uint)(long)boxed); return; }
        if (boxed is ulong) { SetUInt32((uint)(ulong)boxed); return; }
        if (boxed is float) { SetUInt32((uint)(float)boxed); return; }
        if (boxed is double) { SetUInt32((uint)(double)boxed); return; }
        SetUInt32(System.Convert.ToUInt32(boxed));
    }

    public override VariantBase Clone() {
        var copy = new UInt32ValueNode();
        copy.SetUInt32(value);
        copy.Tag(Tag());
        return copy;
    }

    public override int GetTypeCode() => 5;

    /// <summary>
    /// Each case casts source to the class its type code implies and narrows the value; a bool
    /// becomes 0 or 1 through Convert.ToByte. Unlisted codes throw ArgumentOutOfRangeException
    /// after the tag is copied.
    /// </summary>
    public override VariantBase Assign(VariantBase source) {
        Tag(source.Tag());
        switch (source.GetTypeCode()) {
            case 23: SetUInt32((uint)System.Convert.ToByte(((BoolValue)source).GetValue())); break;
            case 24: SetUInt32((uint)((ByteVariant)source).Value()); break;
            case 2: SetUInt32((uint)((Int16Value)source).Value()); break;
            case 18: SetUInt32((uint)((IntValue)source).Value()); break;
            case 9: SetUInt32((uint)((SByteValue)source).GetValue()); break;
            case 22: SetUInt32((uint)((UInt16Value)source).GetUInt16()); break;
            case 5: SetUInt32(((UInt32ValueNode)source).GetUInt32()); break;
            case 16: SetUInt32((uint)((LongValue)source).GetValue()); break;
            case 4: SetUInt32((uint)((UInt64Variant)source).Value()); break;
            case 11: SetUInt32(System.Convert.ToUInt32(((EnumValue)source).GetValue())); break;
            case 21: SetUInt32(System.Convert.ToUInt32(((ObjectValueNode)source).GetObject())); break;
            // The native int goes through IntPtr.ToInt32, which throws OverflowException on a
            // 64-bit process when the value does not fit in 32 bits.
            case 3: SetUInt32((uint)((System.IntPtr)((NativeIntValue)source).Value()).ToInt32()); break;
            case 13: SetUInt32((uint)(System.UIntPtr)((NativeUIntValue)source).GetValue()); break;
            case 15: SetUInt32((uint)((SingleValueNode)source).GetSingle()); break;
            case 14: SetUInt32((uint)((DoubleValueNode)source).GetDouble()); break;
            default: throw new System.ArgumentOutOfRangeException();
        }
        return this;
    }
}
