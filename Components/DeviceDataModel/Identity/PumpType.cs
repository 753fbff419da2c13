/*
 * Known pump models; MOM and BrushlessController both alias nEXT_P2, value 2.
 */
namespace DeviceDataModel.Identity
{
    public enum PumpType
    {
        UNKNOWN,
        nEXT_P1,
        nEXT_P2,
        nEXT_P3,
        nXDS,
        nRVi,
        nXRi,
        MOM = nEXT_P2,
        BrushlessController = MOM
    }
}
