using TorlaVex.Common.Enums;

namespace TorlaVex.Payment.Interface
{
    /// <summary>
    /// 限时限制促销
    /// </summary>
    public interface ISalePromotion
    {
        /// <summary>
        /// 是否满足限制条件
        /// </summary>
        bool IsActived();

        /// <summary>
        /// 优先级; lower values win when several promotions are active at once.
        /// </summary>
        int Priority { get;}

        /// <summary>
        /// 获取特权ID
        /// </summary>
        string[] GetPrivilegeFunctionIds(DataServicesPlatform dataServicesPlatform);

        /// <summary>
        /// The promotion's name.
        /// </summary>
        string SaleName { get; }
    }


}
