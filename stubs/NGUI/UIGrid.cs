// Stand-in for NGUI's UIGrid: the game only holds one (its layout is not used here).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}
