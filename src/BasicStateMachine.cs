using UnityEngine;

/// <summary>
/// Base of the game's state machine. SetState runs ExitState for the old state, sets the new one and
/// runs EnterState; setting the state it already has does nothing. It starts at no state.
/// </summary>
public abstract class BasicStateMachine : MonoBehaviour
{
	protected int m_State = -1;

	public int GetState()
	{
		return m_State;
	}

	public void SetState(int new_state)
	{
		if (m_State == new_state)
		{
			return;
		}
		ExitState();
		m_State = new_state;
		EnterState();
	}

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void LateUpdate()
	{
	}

	public abstract void InitStateMachine();

	public abstract void UpdateStateMachine();

	public abstract void EnterState();

	public virtual void ExitState()
	{
	}
}
