/*
 * Holds the five gesture callbacks that ContactInput calls for one input group. Each property
 * stores a single delegate, so assigning replaces earlier handlers while += through the property
 * adds to them. ContactInput skips any slot that is null.
 */
using UnityEngine;

public class InputGroup
{
    private ContactDelegate onSwipe;
    private ContactDelegate onContactDown;
    private ContactDelegate onContactTap;
    private ContactDelegate onContactHold;
    private ContactDelegate onContactUp;

    public ContactDelegate OnSwipe
    {
        get { return onSwipe; }
        set { onSwipe = value; }
    }

    public ContactDelegate OnContactDown
    {
        get { return onContactDown; }
        set { onContactDown = value; }
    }

    public ContactDelegate OnContactTap
    {
        get { return onContactTap; }
        set { onContactTap = value; }
    }

    public ContactDelegate OnContactHold
    {
        get { return onContactHold; }
        set { onContactHold = value; }
    }

    public ContactDelegate OnContactUp
    {
        get { return onContactUp; }
        set { onContactUp = value; }
    }
}
