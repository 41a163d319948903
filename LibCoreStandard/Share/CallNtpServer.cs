using System;
using System.Net;
using System.Net.Sockets;

namespace LibCoreStandard.Share
{

    public static class CallNtpServer
    {
        private const string _ntpServer = "time.windows.com";

        /// <summary>
        /// این متد اگر ساعت سرور اصلی با ساعت سرور خودی که متد را صدا زده کمتر از دو دقیقه باشد درست ورنه باز می گرداند.
        /// </summary>
        /// <returns></returns>
        public static bool LocalTimeSenc()
        {
            var serverTime = GetNetworkTime(_ntpServer);
            var sec = (serverTime - DateTime.Now).TotalSeconds;
            return Math.Abs(sec) <= 120;
        }

        /// <summary>
        /// دریافت زمان دقیق سرور ویندوزی
        /// </summary>
        public static DateTime GetNetworkTime(string ntpServer = _ntpServer)
        {
            //default Windows time server
            var ntpData = new byte[48];
            ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)

            var endPoint = new IPEndPoint(Dns.GetHostEntry(ntpServer).AddressList[0], 123);

            using (Socket socket = new Socket(endPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(endPoint);
                socket.ReceiveTimeout = 3000;
                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();
            }

            ulong intPart = BitConverter.ToUInt32(ntpData, 40);
            ulong fractPart = BitConverter.ToUInt32(ntpData, 44);

            ulong convertIntPart = SwapEndianness(intPart);
            ulong convertFractPart = SwapEndianness(fractPart);

            var milliseconds = (convertIntPart * 1000) + ((convertFractPart * 1000) / 0x100000000L);
            var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

            return networkDateTime.ToLocalTime();
        }

        private static uint SwapEndianness(ulong x)
        {
            return (uint)(((x & 0x000000ff) << 24) +
                          ((x & 0x0000ff00) << 8) +
                          ((x & 0x00ff0000) >> 8) +
                          ((x & 0xff000000) >> 24));
        }
    }
}
