// Stands in for the shield's force-field effect, an outside renderer effect asset: only the isOn
// switch that the game's code sets. Nothing is drawn.
using UnityEngine;

public class ForceField3Y3 : MonoBehaviour
{
    public bool isOn;
}
