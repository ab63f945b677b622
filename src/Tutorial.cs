/*
 * A concrete tutorial component that uses BaseTutorial's behaviour unchanged and adds nothing.
 */
using UnityEngine;

public class Tutorial : BaseTutorial
{

}
