using System.Collections.Generic;
using Ixvotor.Core.Hardware.Implementation;
using Ixvotor.Core.Model;
using Ixvotor.Core.Model.Enums;

namespace Ixvotor.Core.Hardware.Interface
{
    /// <summary>
    /// DCLevel硬件接口
    /// </summary>
    public interface IDCLevelHardware : IHardware
    {
        /// <summary>
        /// 根据通道获取VIH VIL数据
        /// </summary>
        /// <param name="VIH"></param>
        /// <param name="VIL"></param>
        /// <param name="channels"></param>
        /// <returns></returns>
        List<List<byte>> GetVihVilCmdByChannel(double VIH, double VIL, int[] channels, double vihGain, double vilGain);
 
        /// <summary>
        /// 根据通道VOH VOL获取命令
        /// </summary>
        /// <param name="VOH"></param>
        /// <param name="VOL"></param>
        /// <param name="channels"></param>
        /// <returns></returns>
        List<List<byte>> GetVohVolCmdByChannel(double VOH, double VOL, int[] channels, Ixvotor.Core.Model.DCLevel.VOHVOL VOHVOL);


        /// <summary>
        /// 获取Tmux相关的命令
        /// </summary>
        /// <param name="levelShift">是否是LevelShift方式</param>
        /// <returns>命令</returns>
        List<List<byte>> GetDcLevelTmuxCmds(bool levelShift);

        /// <summary>
        /// 获取是否使用电压源的命令
        /// </summary>
        /// <param name="compareSource">是否使用电压源</param>
        /// <returns>命令集</returns>
        List<List<byte>> GetDcLevelCompareSourceCmd(bool compareSource);

        /// <summary>
        /// 关闭刷新前的延时
        /// </summary>
        /// <param name="flowDelay">是否关闭刷新前的延时</param>
        void SetCloseFlowDelay(bool flowDelay);

        /// <summary>
        /// 获取启动DCLevel的指令
        /// </summary>
        /// <param name="dcLevelParaType">参数类型</param>
        /// <param name="startAdress"></param>
        /// <returns>指令集</returns>
        List<List<byte>> GetStartDCLevelCmd(DCLevelParaType dcLevelParaType, int startAdress);

     
      
       
  
      
        /// <summary>
        /// 获取VIH VIL命令
        /// </summary>
        /// <param name="vihOrVilValues"></param>
        /// <param name="isVih"></param>
        /// <returns></returns>
        List<byte> GetPrepareVihVilCmds(List<double> vihOrVilValues, bool isVih,double vihGain,double vilGain);


        /// <summary>
        /// 获取VOH VOL命令
        /// </summary>
        /// <returns></returns>
        List<byte> GetPrepareVohVolCmds( List<VohVol> vohVols);
     
      
        /// <summary>
        /// 获取VOH VOL命令
        /// </summary>
        /// <returns></returns>
        List<byte> GetPrepareVohVolCmds(List<double> vohs, List<double> vols);

        /// <summary>
        /// 获取VIH VIL的指令集
        /// </summary>
        /// <param name="addressNo">地址编号</param>
        /// <param name="isVih">VIH HIGH?</param>
        /// <param name="k7Count">k7数量</param>
        /// <param name="StartVihVilDelay">结束后的延时</param>
        /// <returns>指令集合</returns>
        List<List<byte>> GetFlowDcLevelVihVilCmd(int addressNo, bool isVih, int k7Count, int StartVihVilDelay);

        /// <summary>
        /// 获取VOH VOL的指令集
        /// </summary>
        /// <param name="addressNo">地址编号</param>
        /// <param name="vohvol">VOHVOL类型</param>
        /// <param name="k7Count">k7数量</param>
        /// <param name="StartVohVolDelay">结束后的延时1</param>
        /// <returns>指令集</returns>
        List<List<byte>> GetFlowDcLevelVohVolCmd(int addressNo, Ixvotor.Core.Model.DCLevel.VOHVOL vohvol, int k7Count, int StartVohVolDelay);

        /// <summary>
        /// 获取默认的VohVol VihVil的命令集合
        /// </summary>
        /// <param name="isAddDefaultCmd">是否添加默认的开启DCLevel的命令</param>
        /// <returns>指令集合</returns>
        List<List<byte>> GetDCLevelDefaultCmds(bool isAddDefaultCmd);

        /// <summary>
        /// 关闭流程前DC Level的操作延时
        /// </summary>
        /// <param name="isCloseFlowDelay"></param>
        void CloseDcLevelFlowDelay(bool isCloseFlowDelay);


        /// <summary>
        /// 根据通道获取命令集合
        /// </summary>
        /// <param name="type">命令类型</param>
        /// <param name="value">数值</param>
        /// <param name="channels">通道号</param>
        /// <returns>指令</returns>
        List<byte> GetCmdByChannel(DCLevelParaType type, double value, int[] channels);

        /// <summary>
        /// 获取整个API的命令枚举
        /// </summary>
        /// <param name="dcLevelDataType">命令类型</param>
        /// <returns>命令集合</returns>
        List<List<byte>> GetAPISetAllChannelCmd(DCLevelParaType dcLevelDataType, double value, double vihGain, double vilGain);


        /// <summary>
        /// 获取VIH电平转换边界值的命令
        /// </summary>
        /// <param name="value">边界值</param>
        /// <returns></returns>
        List<byte> GetVIHLevelShiftBorderValueCmd(double value);
    }

}
