/*
 * Dialog is a type "4" entry pointing to a sub-menu id; its record is four zero-padded 8-character
 * fields, then zeros up to 456.
 */
using System;

namespace OSD {
    class Dialog : Command {
        private String sub_menu_id;
        /// <summary>
        /// All fields stay null here, so getAllString on such an instance throws a
        /// NullReferenceException.
        /// </summary>
        public Dialog() { }
        public Dialog(String eng, String chs, String enable, String name_idx, String sub_menu_id) : 
            base(eng, chs, "4", enable, name_idx) {
            this.sub_menu_id = sub_menu_id;
        }
        public override String getAllString() {
            return (type.PadLeft(8, '0') + enable.PadLeft(8, '0') + name_idx.PadLeft(8, '0') +
                sub_menu_id.PadLeft(8, '0')).PadRight(456, '0');
        }
        public String getsub_menu_id() {
            return sub_menu_id;
        }
    }
}
