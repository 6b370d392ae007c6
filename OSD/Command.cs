/*
 * Holds the fields shared by every menu entry kind; each subclass passes its own fixed type code
 * and overrides getAllString to build a fixed-width record from these fields.
 */
using System;

namespace OSD {
    class Command {
        protected  String eng;
        protected  String chs;
        protected  String type;
        protected  String enable;
        protected  String name_idx;

        /// <summary>
        /// Leaves every field null, so the getters return null until the fields are set.
        /// </summary>
        public Command() { }
        protected Command(String eng, String chs, String type, String enable, String name_idx) {
            this.eng = eng;
            this.chs = chs;
            this.type = type;
            this.enable = enable;
            this.name_idx = name_idx;
        }
        /// <summary>
        /// Returns an empty string; the eng and chs fields appear in no subclass record either.
        /// </summary>
        public virtual String getAllString() {
            return "";
        }

        public String geteng() {
            return eng;
        }

        public String getchs() {
            return chs;
        }

        public String gettype() {
            return type;
        }

        public String getenable() {
            return enable;
        }

        public String getname_idx() {
            return name_idx;
        }
    }
}
