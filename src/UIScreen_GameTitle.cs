/*
 * Screen type that adds no behaviour to UIScreen.
 */
using UnityEngine;

public class UIScreen_GameTitle : UIScreen {
}
