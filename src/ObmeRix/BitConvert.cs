/*
 * Reinterprets enum values as int and back, reading or writing only as many bytes as the enum
 * occupies, so 1-byte and 2-byte enums convert without touching memory past the value.
 */
using System.Runtime.CompilerServices;

namespace ObmeRix
{
    //
    // 32비트 열거형과 TID(int) 사이의 변환. 열거형 값이 곧 TID 입니다.
    // (byte 열거형(CoreNames, ColorTypes...)은 그 크기만큼만 읽고 씁니다.)
    //
    public static class BitConvert
    {
        public static int Enum32ToInt<TEnum>(this TEnum value) where TEnum : struct
        {
            // 1-byte enums are read as an unsigned byte and 2-byte enums as a signed short; any
            // other size is read as an int.
            if (Unsafe.SizeOf<TEnum>() == sizeof(byte))
            {
                return Unsafe.As<TEnum, byte>(ref value);
            }

            if (Unsafe.SizeOf<TEnum>() == sizeof(short))
            {
                return Unsafe.As<TEnum, short>(ref value);
            }

            return Unsafe.As<TEnum, int>(ref value);
        }

        public static TEnum IntToEnum32<TEnum>(this int value) where TEnum : struct
        {
            if (Unsafe.SizeOf<TEnum>() == sizeof(byte))
            {
                // The higher bits are dropped, so 300 becomes 44 for a 1-byte enum.
                byte byteValue = (byte)value;
                return Unsafe.As<byte, TEnum>(ref byteValue);
            }

            if (Unsafe.SizeOf<TEnum>() == sizeof(short))
            {
                short shortValue = (short)value;
                return Unsafe.As<short, TEnum>(ref shortValue);
            }

            return Unsafe.As<int, TEnum>(ref value);
        }
    }
}
