// Stand-in for the Series 8000 device SDK: the structures its callers fill in.
namespace DeviceSDKLibrary.Series8000.Structures
{
    public struct ST_InetAddr
    {
        public string szHostIP;
        public int nPORT;
        public int nIPProtoVer;
    }

    public struct ST_HostNetworkParam
    {
        public bool bDHCP;
        public int nNetId;
        public int nWorkingType;
        public int nIPProtoVer;
        public string szLocalIp;
        public string szGateway;
        public string szLocalSubnetMask;
        public string szPrimaryDNSIp;
        public string szSpareDNSIp;
    }

    public struct ST_DeviceInfoEx
    {
        public ST_InetAddr stInetAddr;
        public string szUserID;
        public string szPassword;
        public int nDeviceType;
    }

    public struct ST_ResetType
    {
        public int nTypeListCount;
        public int[] nTypeList;
    }
}
