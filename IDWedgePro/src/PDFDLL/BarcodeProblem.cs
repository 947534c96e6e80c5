using System;

namespace PDFDLL
{
    /// <summary>
    /// Bits of the value Parse417 returns; 0 means every checked field was read.
    /// </summary>
    [Flags]
    enum BarcodeProblem
    {
        BAD_NAME = 0x01,
        BAD_DL = 0x02,
        BAD_ADDR_HOME = 0x04,
        BAD_CITY_HOME = 0x08,
        BAD_STATE_HOME = 0x10,
        BAD_ZIP_HOME = 0x20,
        BAD_DOB_DT = 0x40,
        BAD_EXP_DT = 0x80,
        BAD_SEX = 0x100,
        BAD_HEIGHT = 0x200,
        BAD_EYE = 0x400,
        UNKNOWN_CARD = 0x800,
    }
}
