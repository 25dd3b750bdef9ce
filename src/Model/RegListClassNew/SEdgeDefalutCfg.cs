/*
 * Produces one register command for each of registers 96 to 111, sixteen in all, through
 * RegBaseConfigNew with the K7_4VCC mask. The two methods differ only in the joint parameter
 * bytes: all ones in one, all zeros in the other.
 */
using System.Collections.Generic;
using Ixvotor.Core.Model.Pattern;

namespace Ixvotor.Core.Hardware.Model.RegListClassNew
{
    /// <summary>
    /// Se，SEW比较边沿配置，注意是发两次配置
    /// </summary>
    public class SEdgeDefalutCfg
    {
        public List<byte[]> GetMultiCmd()
        {
            var ret = new List<byte[]>();
            for (ushort i = 96; i <= 111; i++)
            {
                // A fresh config for each register keeps settings from carrying over between
                // commands.
                var regCfg = new RegBaseConfigNew();

                regCfg.SeReg(i);
                regCfg.Setk7_mask(K7Type.K7_4VCC);
                regCfg.SetJointPara(new byte[] { 1, 1, 1, 1 });

                ret.Add(regCfg.GetCmd());
            }
            return ret;
        }


        public List<byte[]> GetSingleCmd()
        {
            var ret = new List<byte[]>();
            for (ushort i = 96; i <= 111; i++)
            {
                var regCfg = new RegBaseConfigNew();

                regCfg.SeReg(i);
                regCfg.Setk7_mask(K7Type.K7_4VCC);
                regCfg.SetJointPara(new byte[] { 0, 0, 0, 0 });

                ret.Add(regCfg.GetCmd());
            }
            return ret;
        }
    }
}
