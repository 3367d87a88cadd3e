/*
 * Declares two delegates, one returning bool and one taking a message string, plus a four-value
 * enum.
 */
namespace aldenor.DGM
{
    public delegate bool aldenorFktChkUsrBreak();
    public delegate void melbeVik_App_Msg_Delegate(string csMsg);

    public enum melbeVik_DlgParamBoeschung
    {
        BOESCHUNG_1 = 0x0001,
        BOESCHUNG_2 = 0x0002,
        STROSSE = 0x0003,
        RAMPE = 0x0004,
    }

}
