namespace Ixvotor.Core.Model.Pattern
{
    /// <summary>
    /// K7板类型。同一块板在各命令构造器中的名字取同一个值:
    /// 速度板取原板的板码(SPEED_K7_1 = KC_7325 …), 新掩码名取旧掩码名(K7_4VCC = Continus4 …)。
    /// 全部四块板(K90_ISP 0x54, GetLindk7Cmd 把它展开到四个槽, 标志 0x0F; 掩码 0x0F; V2 的 TT_V2 "一次设置，可以都生效";
    /// V3 采样寄存器 0x83 的固定帧掩码 0x0F 处 ActimingHardwareV3 用 TypeU4; K7_1 是 "k7_1的个数" 所指的K7板组) 取 0,
    /// 所以 GetStart(0) 启动全部板; 两块板时的广播 (NF_7803 0x21) 在 V2/V3 里是 DD_K1,
    /// 取 Continus8 的值, 没有一个 switch 同时列出两者, 所以旧构造器给板码 0x21, V2/V3 给掩码 0x0F。
    /// </summary>
    public enum K7Type
    {
        Continus4 = 0,
        K7_4VCC = Continus4,
        K90_ISP = Continus4,
        SPEED_K7_9 = Continus4,
        TT_V2 = Continus4,
        TypeU4 = Continus4,
        K7_1 = Continus4,
        Continus8,
        NF_7803 = Continus8,
        SPEED_K7_5 = NF_7803,
        DD_K1 = NF_7803,
        Inf,
        K7_VCC = Inf,
        Group1,
        K7_IO = Group1,
        Group2,
        K7_0 = Group2,
        Group3,
        K7_Z = Group3,
        KC_7325,
        SPEED_K7_1 = KC_7325,
        KC_7410,
        SPEED_K7_2 = KC_7410,
        LV_7681,
        SPEED_K7_3 = LV_7681,
        LV_7686,
        SPEED_K7_4 = LV_7686
    }
}
