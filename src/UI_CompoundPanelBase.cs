/*
 * Empty MonoBehaviour base class with no members of its own.
 */
using UnityEngine;

public class UI_CompoundPanelBase : MonoBehaviour {

}
