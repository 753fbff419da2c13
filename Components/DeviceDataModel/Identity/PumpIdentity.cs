using DeviceDataModel.Resources;
using System;
using SerialDeviceInterfaces;

namespace DeviceDataModel.Identity
{
    /// <summary>
    /// Defines identification information for different pump types (models)
    /// </summary>
    public class PumpIdentity
    {
        /// <summary>
        /// Gets the pump identifier.
        /// </summary>
        /// <param name="pumpType">Type of the pump.</param>
        public static string GetPumpId(PumpType pumpType)
        {
            // Any pump type without a case here, such as UNKNOWN, returns an empty string.
            string pumpId = String.Empty;
            switch (pumpType)
            {
                case PumpType.nEXT_P1:
                    pumpId = ResourceStrings.PumpIdentityNextP1;
                    break;
                case PumpType.nEXT_P2:
                    pumpId = ResourceStrings.PumpIdentityNextP2;
                    break;
                case PumpType.nEXT_P3:
                    pumpId = ResourceStrings.PumpIdentityNextP3;
                    break;
                case PumpType.nXDS:
                    pumpId = ResourceStrings.PumpIdentityNxds;
                    break;
                case PumpType.nRVi:
                    pumpId = ResourceStrings.PumpIdentityNrvi;
                    break;
                case PumpType.nXRi:
                    pumpId = ResourceStrings.PumpIdentityNxri;
                    break;
            }
            return pumpId;
        }

        /// <summary>
        /// Retuns the pump type for the corresponding pump ID
        /// </summary>
        /// <param name="pumpId">The sting retured from the pump</param>
        /// <returns>Pump type (model)</returns>
        public static PumpType GetPumpType(string pumpId)
        {
            // The comparison is exact and case-sensitive, with no trimming. A padded reply, a null
            // or an unmatched string therefore yields UNKNOWN. The first match wins, so this list
            // must stay in step with GetPumpId for the round trip to hold.
            PumpType pumpType = PumpType.UNKNOWN;

            // check against the identifier strings from the pumps
            if (pumpId == ResourceStrings.PumpIdentityNextP1)
            {
                pumpType = PumpType.nEXT_P1;
            }
            else if (pumpId == ResourceStrings.PumpIdentityNextP2)
            {
                pumpType = PumpType.nEXT_P2;
            }
            else if (pumpId == ResourceStrings.PumpIdentityNextP3)
            {
                pumpType = PumpType.nEXT_P3;
            }
            else if (pumpId == ResourceStrings.PumpIdentityNxds)
            {
                pumpType = PumpType.nXDS;
            }
            else if (pumpId == ResourceStrings.PumpIdentityNrvi)
            {
                pumpType = PumpType.nRVi;
            }
            else if (pumpId == ResourceStrings.PumpIdentityNxri)
            {
                pumpType = PumpType.nXRi;
            }

            return pumpType;
        }
    }
}
