/*
 * Range is a type "2" entry for a numeric setting with default, current, minimum, maximum and step
 * values and a command code. Its record is nine zero-padded 8-character fields, 72 characters,
 * then zeros up to 456.
 */
using System;

namespace OSD {
    class Range : Command {
        private String cmd;
        private String def_val;
        private String cur_val;
        private String min;
        private String max;
        private String step;
        public Range(String eng, String chs, String enable, String name_idx,
            String cmd, String def_val, String cur_val, String min, String max, String step) : base(eng, chs, "2", enable, name_idx) {
            this.cmd = cmd;
            this.def_val = def_val;
            this.cur_val = cur_val;
            this.min = min;
            this.max = max;
            this.step = step;
        }
        /// <summary>
        /// The record order is def_val, min, max, cur_val, step, then cmd, which differs from the
        /// constructor order; a max of "255" becomes "00000255", and longer values are not cut.
        /// </summary>
        public override String getAllString() {
            return (type.PadLeft(8, '0') + enable.PadLeft(8, '0') + name_idx.PadLeft(8, '0') +
                def_val.PadLeft(8, '0') + min.PadLeft(8, '0') + max.PadLeft(8, '0') +
                cur_val.PadLeft(8, '0') + step.PadLeft(8, '0') + 
                cmd.PadLeft(8, '0')).PadRight(456, '0');
        }
        public String getcmd() {
            return cmd;
        }

        public String getdef_val() {
            return def_val;
        }

        public String getcur_val() {
            return cur_val;
        }

        public String getmin() {
            return min;
        }

        public String getmax() {
            return max;
        }

        public String getstep() {
            return step;
        }
    }
}
