using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for all the states in the FSM.
/// </summary>
public abstract class FSMState
{
   // The unique ID for each state. Is made unsigned since we wouldn't need negative id
   protected uint stateID;
    // Accessor to the state ID
   public uint StateID {get {return stateID;}}
    // All the inherited state classes should implement this abstract method
   public abstract void UpdateState();

   // Functions which can optionally be overrides
   #region OPTIONAL_OVERRIDES
   /// <summary>
    /// Called before entering any new State
   /// </summary>
   public virtual void DoBeforeEntering() {}  
    /// <summary>
   /// Called before Leaving a State
   /// </summary>
   public virtual void DoBeforeLeaving() {}
   /// <summary>
   /// Gives more info on what was the last key or touch event
   /// </summary>
   /// <param name="data"></param>
   public virtual void ProcessInput(InputData data) { }

   /// <summary>
   /// Anim events.
   /// </summary>
   public virtual void AnimCompleteEvents() { }

    #endregion OPTIONAL_VERRIDES
}

/// <summary>
/// State manager class
 /// </summary> 
public class StateMachine
{
    #region MEMBERS
    /// <summary>
    /// Set before the lookup in ChangeState, so an unknown ID still changes StateID while
    /// CurrentState stays the same.
    /// </summary>
    private uint _currentStateID;
    private FSMState _prevState;
    private FSMState _currentState;
    private List<FSMState> _states;
    #endregion MEMBRS

    #region C_AND_D
    /// <summary>
    /// Constructor
    /// </summary>
    public StateMachine()
    {
        _states = new List<FSMState>();
    }
    #endregion C_AND_D

    #region GETTERS
    /// <summary>
    /// Current state ID
    /// </summary>
    public uint StateID { get { return _currentStateID; } }

    /// <summary>
    /// Retrieves the previous state
    /// </summary>
    public uint PreviousState
    {
        // With no previous state this returns 0, which a state whose ID is 0 cannot be told apart
        // from.
        get { if (_prevState == null)return 0; else return _prevState.StateID; }
    }

    /// <summary>
    /// Accessor to the Current state
    /// </summary>
    public FSMState CurrentState { get { return _currentState; } }
    #endregion GETTERS

    #region FUNCTIONS
    
    /// <summary>
    /// Function to Add new state. First state added will be the initial state
    /// </summary>
    /// <param name="s"></param>
    public void AddState(FSMState s)
    {
        // NULL state check
        if (s == null)
        {
            Debug.LogError("Trying to add NULL state");
            return;
        }
        // Initial state
        if (_states.Count == 0)
        {
            _states.Add(s);
            _currentStateID = s.StateID;
            _currentState = s;
            return;
        }

        // Add state if it not previously existing
        foreach (FSMState st in _states)
        {
            if (st.StateID == s.StateID)
            {
                Debug.LogError("State already exists in the list and you are trying to add again");
                return;
            }
        }
        // All conditions passed. Add it to the list
        _states.Add(s);
    }

    /// <summary>
    /// Enter new State
    /// </summary>
    /// <param name="ID"></param>
    public void ChangeState(uint ID)
    {
        _currentStateID = ID;
        foreach (FSMState s in _states)
        {
            if (s.StateID == _currentStateID)
            {
                // Found the state. End it and switch and init new one
                _currentState.DoBeforeLeaving();
                _prevState = _currentState;
                _currentState = s;
                _currentState.DoBeforeEntering();
                break;
            }
        }
    }

    /// <summary>
    /// Update function called by the Game Engine every frame
    /// </summary>
    public void Update()
    {
        if (_currentState != null)
            _currentState.UpdateState();
    }

    /// <summary>
    /// Controls switch. Key or Touch events.
    /// </summary>
    /// <param name="data"></param>
    public void ProcessInput(InputData data)
    {
        if (_currentState != null)
            _currentState.ProcessInput(data);
    }
    #endregion FUNCTIONS
}
