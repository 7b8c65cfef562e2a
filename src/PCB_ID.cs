namespace ObleNia
{
    /// <summary>
    /// Address codes used for the boards and the PC on the serial link.
    /// </summary>
    public static class PCB_ID
    {
        public const byte MR_HMI = 0x20;
        public const byte MR_BASIS = 0x21;
        public const byte MR_USB_HOST = 0x22;
        public const byte PC = 0x0A;
    }

    /// <summary>
    /// Device IDs of the two products, as the settings (DEV_ID) and the config files hold them.
    /// </summary>
    public enum DEVICES_ID
    {
        MR_EXP = 7,
        MR_ULT = 8
    }
}
