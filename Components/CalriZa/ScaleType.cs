namespace CalriZa
{

    /// <summary>
    /// This is the Full Scale value scales that
    /// the controller supports.
    /// </summary> 
    public enum ScaleType
    {
        /// <summary>
        /// None is zero, so an unset ScaleType field reads as None.
        /// </summary>
        None = 0,
        Percent,
        F_Fsv,
        V_Fsv,
        I_Fsv,
        T_Fsv,
        A_Fsv,
        P_Fsv,
        Angle_Fsv,
        UnScaled = None,
        Frequency = F_Fsv,
        Voltage = V_Fsv,
        Current = I_Fsv,
        Temperature = T_Fsv,
        Analogue = A_Fsv,
        Power = P_Fsv,
        Angle = Angle_Fsv
    }
}
