// Plain stand-in for the PlayMaker runtime's component: it owns one Fsm, enters its first state on
// Start and ticks it every frame.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm _fsm = new Fsm();

    public Fsm Fsm
    {
        get { return _fsm; }
        set
        {
            _fsm = value;
            _fsm.Owner = this;
        }
    }

    public string FsmName
    {
        get { return _fsm.Name; }
    }

    public void SendEvent(string eventName)
    {
        _fsm.Event(eventName);
    }

    private void Awake()
    {
        _fsm.Owner = this;
    }

    private void Start()
    {
        _fsm.Start();
    }

    private void Update()
    {
        _fsm.Update();
    }

    private void OnGUI()
    {
        _fsm.OnGUI();
    }
}
