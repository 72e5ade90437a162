namespace K12SmartLessonForPad.Data.Dto.Constants
{
    /// <summary>
    /// Public keys in .NET RSA XML format with endpoint addresses for activation; both keys hold
    /// the same value. The addresses are on the platform address setting (Address.BaiscAddress).
    /// </summary>
    public class ActivateConstants
    {
        /// <summary>
        /// 软件密钥
        /// </summary>
        public const string SoftwarePlatformSerectKey = "<RSAKeyValue><Modulus>y+NU43Jy2DxCgdxAhZhjNFz632TpBOrfq0fhztY9EiNvpbGRQDbTgNc/YbaHAW2Hc8qHN6Gcmr//VBgdRxWdfYXoUVB0b/nmqQRNi5hQMW+nwHZSkWDj5ZntDIb/ZPdtTLK9tFITjb8AUetNmi6AkcucoNdkT0raYQFsGIKmy3wVtgyhHEh+E5cX+Sn1DYMM6qkKASEcpnBad3AeHo2dIGbBUVR0oHGGcXGLrLZRCaCkYPfNe/9CjwKpWrP5mZl/8XKDo2XTHmrdwzuvObYulZ+9OwSpI9rqbrDHpugvEGhVZGXWfWK7nLbG0HDFSyyFogSt/7wL3XUN6i14DnKWAw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// 【新】新云教室平台密钥
        /// </summary>
        public const string CloudClassroomPlatformSerectKey = "<RSAKeyValue><Modulus>y+NU43Jy2DxCgdxAhZhjNFz632TpBOrfq0fhztY9EiNvpbGRQDbTgNc/YbaHAW2Hc8qHN6Gcmr//VBgdRxWdfYXoUVB0b/nmqQRNi5hQMW+nwHZSkWDj5ZntDIb/ZPdtTLK9tFITjb8AUetNmi6AkcucoNdkT0raYQFsGIKmy3wVtgyhHEh+E5cX+Sn1DYMM6qkKASEcpnBad3AeHo2dIGbBUVR0oHGGcXGLrLZRCaCkYPfNe/9CjwKpWrP5mZl/8XKDo2XTHmrdwzuvObYulZ+9OwSpI9rqbrDHpugvEGhVZGXWfWK7nLbG0HDFSyyFogSt/7wL3XUN6i14DnKWAw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        ///  正式绑定地址
        /// </summary>
        public static string SoftwareBindUrl = Address.BaiscAddress + "/v1/secret/binding";

        /// <summary>
        /// 【新】云教室平台正式绑定地址
        /// </summary>
        public static string CloudClassroomBindUrl = Address.BaiscAddress + "/v1/ccr/binding";

        /// <summary>
        /// 【新】云教室平台地址
        /// </summary>
        public static string CloudClassroomUrl = Address.BaiscAddress + "/v1/ccr/classroom";
        /// <summary>
        /// 正式白名单地址
        /// </summary>
        public static string WhiteUrl = Address.BaiscAddress + "/v1/secret/whitelist";
        /// <summary>
        /// 正式更换机器码
        /// </summary>
        public static string MachineCodeBindChangeUrl = Address.BaiscAddress + "/v1/secret/machinecode";
    }
}
