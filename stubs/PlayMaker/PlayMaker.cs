// Stand-in for the PlayMaker FSM library: named variables, states with actions and transitions, events,
// and the global variables store. The host enters states where the game's FSMs would.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		public string Name { get; internal set; }
	}

	public class FsmFloat : NamedVariable { public float Value { get; set; } }
	public class FsmBool : NamedVariable { public bool Value { get; set; } }
	public class FsmString : NamedVariable { public string Value { get; set; } = ""; }
	public class FsmInt : NamedVariable { public int Value { get; set; } }
	public class FsmColor : NamedVariable { public Color Value { get; set; } }
	public class FsmGameObject : NamedVariable { public GameObject Value { get; set; } }

	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		/// <summary>The game's global variables, the same store as PlayMakerGlobals.Instance.Variables.</summary>
		public static FsmVariables GlobalVariables => PlayMakerGlobals.Instance.Variables;

		/// <summary>Adds a variable of the type with the name and returns it.</summary>
		internal T Add<T>(string name) where T : NamedVariable, new()
		{
			T variable = new T { Name = name };
			variables[name] = variable;
			return variable;
		}

		T Find<T>(string name) where T : NamedVariable => variables.TryGetValue(name, out NamedVariable v) ? v as T : null;

		public FsmFloat FindFsmFloat(string name) => Find<FsmFloat>(name);
		public FsmBool FindFsmBool(string name) => Find<FsmBool>(name);
		public FsmString FindFsmString(string name) => Find<FsmString>(name);
		public FsmInt FindFsmInt(string name) => Find<FsmInt>(name);
		public FsmColor FindFsmColor(string name) => Find<FsmColor>(name);
		public FsmGameObject FindFsmGameObject(string name) => Find<FsmGameObject>(name);
	}

	public class FsmEvent
	{
		public string Name { get; }

		public FsmEvent(string name) { Name = name; }
	}

	public class FsmTransition
	{
		public FsmEvent FsmEvent;
		public string ToState;
	}

	public class FsmState
	{
		public string Name { get; }
		public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];
		public FsmTransition[] Transitions { get; set; } = new FsmTransition[0];

		public FsmState(string name) { Name = name; }
	}

	public abstract class FsmStateAction
	{
		/// <summary>True once the action has finished in the current visit of its state.</summary>
		public bool Finished { get; private set; }

		internal void Enter()
		{
			Finished = false;
			OnEnter();
		}

		public virtual void OnEnter() { }

		public void Finish() => Finished = true;
	}
}

/// <summary>A PlayMaker state machine on a game object.</summary>
public class PlayMakerFSM : MonoBehaviour
{
	public string FsmName { get; internal set; } = "FSM";
	public HutongGames.PlayMaker.FsmVariables FsmVariables { get; } = new HutongGames.PlayMaker.FsmVariables();
	public HutongGames.PlayMaker.FsmState[] FsmStates { get; internal set; } = new HutongGames.PlayMaker.FsmState[0];
	public string ActiveStateName { get; private set; }

	/// <summary>The events that the states' transitions use.</summary>
	public HutongGames.PlayMaker.FsmEvent[] FsmEvents => FsmStates.SelectMany(s => s.Transitions).Select(t => t.FsmEvent).Distinct().ToArray();

	public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName) =>
		go.components.OfType<PlayMakerFSM>().FirstOrDefault(f => f.FsmName == fsmName);

	/// <summary>Makes the state active and runs its actions' OnEnter in order.</summary>
	public void SetState(string stateName)
	{
		ActiveStateName = stateName;
		foreach (HutongGames.PlayMaker.FsmStateAction action in FsmStates.First(s => s.Name == stateName).Actions)
			action.Enter();
	}

	/// <summary>Follows the active state's transition on the event, if it has one.</summary>
	public void SendEvent(string eventName)
	{
		HutongGames.PlayMaker.FsmTransition transition = FsmStates.FirstOrDefault(s => s.Name == ActiveStateName)?.Transitions.FirstOrDefault(t => t.FsmEvent.Name == eventName);
		if (transition != null)
			SetState(transition.ToState);
	}
}

/// <summary>The store of PlayMaker's global variables.</summary>
public class PlayMakerGlobals
{
	public static PlayMakerGlobals Instance { get; internal set; } = new PlayMakerGlobals();

	public HutongGames.PlayMaker.FsmVariables Variables { get; } = new HutongGames.PlayMaker.FsmVariables();
}
