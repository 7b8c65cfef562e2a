/*
 * Keeps four strings in static fields that any code can set and read; Clear sets all four back to
 * empty strings.
 */
namespace ObleNia
{
    public static class QRcodeInfos
    {
        public static string MatNr = "";
        public static string SerialNr = "";
        public static string ProductionOrder = "";
        public static string Device = "";
        public static void Clear()
        {
            MatNr = "";
            SerialNr = "";
            ProductionOrder = "";
            Device = "";
        }
    }
}
