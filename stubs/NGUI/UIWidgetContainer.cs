// Replacement for NGUI's UIWidgetContainer: the common base of NGUI's interactive scripts.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }
