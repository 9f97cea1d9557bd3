using UnityEngine;

public class GoalController : MonoBehaviour
{

    [HideInInspector]
    public bool gateOpen;       //the player wins only through an open gate

    public void changeGateState(bool open)
    {
        gateOpen = open;
        GetComponent<Animator>().SetBool("gateOpen", open);
    }

    public void setGateOpenAtStart()    //open, without the opening animation
    {
        changeGateState(true);
        GetComponent<Animator>().Play("goalOpenStatic");
    }

    public void platinumLockGoal()      //the level still holds an unearned platinum medal
    {
        GetComponent<Animator>().SetBool("platinumLock", true);
    }
}
