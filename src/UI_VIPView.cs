/*
 * Declares a VIP view type that adds nothing to BaseUIView.
 */
using UnityEngine;
using NGUIExtension;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_VIPView : BaseUIView {

}
