// Stand-in for the maker's TorlaVex.Common enums (not served): the members their callers name.
namespace TorlaVex.Common.Enums
{
    public enum DataServicesPlatform
    {
        QUALARELViewer
    }

    /// <summary>
    /// The kind of account or pay channel a purchase goes through.
    /// </summary>
    public enum AccountCategory
    {
        UNKNOW,
        TORLAVEX,
        TORLAVEX_HOMECHOICE,
        WeChat,
        Ali,
        ApplePay
    }

    public enum PrivilegeCategory
    {
        OneMonth = 1,
        ThreeMonth = 2,
        OneYear = 3,
        Forever = 4
    }
}
