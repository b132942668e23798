using System.Collections.Generic;

namespace DTU.Protocol
{
    public interface IProtocol
    {
        /// <summary>
        /// 判断一帧数据是否完整,每个字节都会触发该函数一次。
        /// </summary>
        /// <param name="frame">当前帧数据。</param>
        /// <param name="msg">报文错误信息。</param>
        /// <returns>true：完整；false：还未完整。</returns>
        bool ReceiveEnd(ref List<byte> frame, ref string msg);
    }
}
