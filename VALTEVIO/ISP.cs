/*
 * Models a register block as nested objects: ISP owns a DRV, which holds one object per register,
 * each carrying its address and the masks of the fields packed into it. The five registers sit
 * four bytes apart from 0x10001C54, and each packs three fields at bits 0–9, 10–19 and 20–29.
 */
namespace VALTEVIO
{
    /// <summary>
    /// Register map of chip "52", holding the registers that AWB_adv reads and writes. Addresses
    /// and masks are "0x"-prefixed hex text; each corner coordinate is a U3.7 field of 10 bits.
    /// </summary>
    public class ISP
    {
        public DRV drv = new DRV();
    }

    /// <summary>
    /// Holds only the mask as hex text, with no shift; a field starts at its mask's lowest set bit,
    /// e.g. 0x000ffc00 covers bits 10 to 19.
    /// </summary>
    public class Field
    {
        public string Mask;
        public Field(string mask) { Mask = mask; }
    }

    public class DRV
    {
        public drv_stat_awb_p0 drv_stat_awb_p0 = new drv_stat_awb_p0();
        public drv_stat_awb_p1 drv_stat_awb_p1 = new drv_stat_awb_p1();
        public drv_stat_awb_p2 drv_stat_awb_p2 = new drv_stat_awb_p2();
        public drv_stat_awb_p3 drv_stat_awb_p3 = new drv_stat_awb_p3();
        public drv_stat_awb_p4 drv_stat_awb_p4 = new drv_stat_awb_p4();
    }

    public class drv_stat_awb_p0
    {
        public string Address = "0x10001C54";
        public Field stat_awb_p0_ax = new Field("0x000003ff"), stat_awb_p0_ay = new Field("0x000ffc00"), stat_awb_p0_bx = new Field("0x3ff00000");
    }

    public class drv_stat_awb_p1
    {
        public string Address = "0x10001C58";
        public Field stat_awb_p1_by = new Field("0x000003ff"), stat_awb_p1_cx = new Field("0x000ffc00"), stat_awb_p1_cy = new Field("0x3ff00000");
    }

    public class drv_stat_awb_p2
    {
        public string Address = "0x10001C5C";
        public Field stat_awb_p2_dx = new Field("0x000003ff"), stat_awb_p2_dy = new Field("0x000ffc00"), stat_awb_p2_ex = new Field("0x3ff00000");
    }

    public class drv_stat_awb_p3
    {
        public string Address = "0x10001C60";
        public Field stat_awb_p3_ey = new Field("0x000003ff"), stat_awb_p3_fx = new Field("0x000ffc00"), stat_awb_p3_fy = new Field("0x3ff00000");
    }

    public class drv_stat_awb_p4
    {
        public string Address = "0x10001C64";
        /// <summary>
        /// Here the pattern changes: the last corner ends at bits 10–19, and bit 20 is the one-bit
        /// awb_manual_en field rather than a 10-bit coordinate.
        /// </summary>
        public Field stat_awb_p4_gx = new Field("0x000003ff"), stat_awb_p4_gy = new Field("0x000ffc00"), stat_awb_p4_awb_manual_en = new Field("0x00100000");
    }
}
