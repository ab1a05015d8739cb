using System.Runtime.CompilerServices;

namespace ObmeRix
{
    //
    // 32비트 열거형과 TID(int) 사이의 변환. 열거형 값이 곧 TID 입니다.
    //
    public static class BitConvert
    {
        public static int Enum32ToInt<TEnum>(this TEnum value) where TEnum : struct
        {
            return Unsafe.As<TEnum, int>(ref value);
        }

        public static TEnum IntToEnum32<TEnum>(this int value) where TEnum : struct
        {
            return Unsafe.As<int, TEnum>(ref value);
        }
    }
}
