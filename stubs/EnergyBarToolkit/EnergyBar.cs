// Stand-in for Energy Bar Toolkit: a bar's value between 0 and its maximum.
using UnityEngine;

public class EnergyBarBase : MonoBehaviour { }

public class EnergyBar : EnergyBarBase
{
    public int valueMax = 100;
    public int valueCurrent;

    /// <summary>The value as a fraction of the maximum, 0 to 1.</summary>
    public float ValueF
    {
        get { return valueMax == 0 ? 0 : (float)valueCurrent / valueMax; }
        set { valueCurrent = Mathf.RoundToInt(Mathf.Clamp01(value) * valueMax); }
    }

    public void SetValueMax(int max)
    {
        valueMax = max;
    }
}
