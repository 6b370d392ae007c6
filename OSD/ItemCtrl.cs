/*
 * Describes one item control inside an Option; its record is four zero-padded 8-character fields,
 * 32 characters in total, filling one of Option's ten item slots.
 */
using System;

namespace OSD {
    class ItemCtrl {
        private String val;
        private String enable;
        private String item_idx;
        private String item_en;
        public ItemCtrl(String val, String enable, String item_idx, String item_en) {
            this.val = val;
            this.enable = enable;
            this.item_idx = item_idx;
            this.item_en = item_en;
        }

        /// <summary>
        /// There is no right padding or truncation here, so a value longer than 8 characters
        /// lengthens the record and shifts later Option fields.
        /// </summary>
        public String getAllString() {
            return val.PadLeft(8, '0') + enable.PadLeft(8, '0') +
                item_idx.PadLeft(8, '0') + item_en.PadLeft(8, '0');
        }
        public String getval() {
            return val;
        }

        public String getenable() {
            return enable;
        }

        public String getitem_idx() {
            return item_idx;
        }

        public String getitem_en() {
            return item_en;
        }
    }
}
