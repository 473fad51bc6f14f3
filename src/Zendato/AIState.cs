using UnityEngine;
using System.Collections.Generic;

namespace Zendato
{	[System.Serializable]
	public class AIState
	{
		public string		stateId; // ID
		public string		EnterFn; // function called when this state starts
		public string		ExitFn;  // function called when this state ends
		public string		UpdateFn; // function called every game frame

		public string		initState; // ID of the initial state of this hierarchy
		// do not set if there is no initial state
		
		public AIState		parentState;
		public GameObject	owner;

		public List<AIState> states; // substates

		/*** PRIVATE ***/
		private AIState	currentState;
		private AIState	nextState;

		/// <summary>
		/// Recurses through the whole tree, passing each child its own initState field. Each level
		/// picks as its next state the child whose stateId matches the initState it was given.
		/// </summary>
		public void Initialize(GameObject parent, string initState){
			owner = parent;
			foreach(AIState currentChild in states){
				currentChild.Initialize(parent, currentChild.initState);
				currentChild.parentState = this;

				if(currentChild.stateId == initState)
				{
					nextState = currentChild;
				}
			}
		}

		/****

             PUBLIC METHODS

        ****/
		public void NextState( string nextStateId )
		{
			// Sets the next state to the first child whose id matches. An unknown id leaves the
			// next state unchanged.
			foreach( AIState state in states )
			{
				if( state.stateId == nextStateId )
				{
					nextState = state;
					break;
				}
			}
		}
		
		public void Update()	//> Call this method every frame from the AI controller script with the prioritized main AIState
		{
			// leaf state: let the owner handle the update
			if( states.Count == 0 && owner != null )
			{
				// A leaf needs an owner and an UpdateFn. A leaf with no owner falls through to the
				// state machine, which does nothing while it has no children.
				owner.SendMessage( UpdateFn, this );
				return;
			}

			UpdateAsStateMachine();
		}

		public void Enter(){
			if (owner != null && EnterFn.Length > 0)
				owner.SendMessage (EnterFn, this);
		}
		public void Exit(){
			if (owner != null && ExitFn.Length > 0)
				owner.SendMessage (ExitFn, this);
		}

		/****

                PROTECTED METHODS

        ****/
		protected void UpdateAsStateMachine()
		{
			// The current child updates before any switch. So a NextState request made during that
			// update takes effect the same frame: the old state's Exit runs, then the new state's
			// Enter.
			if (currentState != null) {
				currentState.Update();
			}

			if (currentState != nextState) {
				if (currentState != null)
					currentState.Exit ();
				
				currentState = nextState;
				// A null next state exits the current one and leaves the machine idle.
				if (currentState != null)
					currentState.Enter ();

			}
		}

	}
	
}
