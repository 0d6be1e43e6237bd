/*
 * Runs a scripted conversation between the player and a list of NPC animators. When a
 * Player-tagged collider enters the trigger, the player's Animator is stored, StartTalking swaps
 * every participant to the talking animator controller, freezes their physics and hides the game
 * menu. Each NextStep call shows one line: it turns the speakers, places the camera near the
 * speaker and adds the localized message to the quest log. After the last step EndTalking restores
 * controllers, physics, camera parent and menu, then destroys the object or shows its mesh again.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class TalkingWithNPC : MonoBehaviour 
{
	[Serializable]
	public class TalkingStepUnityEvent : UnityEvent<TalkingStep> { }

	[Serializable]
	public class TalkingStep 
	{
		/// <summary>
		/// Index into _actors of the speaking NPC, used only when actorIsPlayer is false.
		/// </summary>
		[SerializeField]
		public int		_actorID;
		[SerializeField]
		public string	message;
		public bool 	actorIsPlayer;
	}

	[SerializeField]
	private List<TalkingStep>		_steps = new List<TalkingStep>();
	public List<TalkingStep> 		Steps { get { return _steps; } }

	public 	UnityEvent 				    OnStartTalking = 	new UnityEvent();
	public 	UnityEvent 				    OnEndTalking = 		new UnityEvent();
	public 	TalkingStepUnityEvent 	    OnNextStep =  		new TalkingStepUnityEvent();

	[SerializeField]
	private List<Animator>			_actors = new List<Animator>();
	
	public Vector3 			deltaPositionCamera;

	private Transform 			_cameraContainer;
	private int 				_stepID = 0;

	[SerializeField]
	private RuntimeAnimatorController _talkingAnimator;
    private RuntimeAnimatorController playerAnimator;
	private List<RuntimeAnimatorController> standartNPCAnimators = new List<RuntimeAnimatorController>();

    [SerializeField]
    private bool destroyAfterEnd;

    private Animator player;
    
	void Awake()
	{
		// The camera's original parent is stored so EndTalking can reattach the camera to it.
		_cameraContainer = Camera.main.transform.parent;
	}

	/// <summary>
	/// Uses player, which is assigned only in OnTriggerEnter, so a trigger entry must come before
	/// this call.
	/// </summary>
	public void StartTalking()
	{
        if (_steps.Count == 0)
            return;

		if (OnStartTalking != null) 
			OnStartTalking.Invoke();

        Camera.main.transform.SetParent(null);

        GameMenu.Instance.GetComponent<Canvas>().enabled = false;
		
		// Position is saved before the controller swap and written back after it, so the character
		// keeps its place.
		Vector3 pos = player.transform.position;
		
        playerAnimator = player.runtimeAnimatorController;
        player.runtimeAnimatorController = _talkingAnimator;
		player.transform.position = pos;

        player.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponent<Collider>().enabled = false;

        for (int i = 0; i < _actors.Count; i++) 
		{
			Vector3 position = _actors[i].transform.position;
			// Original controllers are stored in _actors order; EndTalking restores them by the
			// same index.
			standartNPCAnimators.Add(_actors[i].runtimeAnimatorController);
			_actors[i].runtimeAnimatorController = _talkingAnimator;
            _actors[i].transform.position = position;

            if(_actors[i].GetComponent<Rigidbody>())
                _actors[i].GetComponent<Rigidbody>().isKinematic = true;
        }

        Vector3 playerPosition = player.transform.position;

		foreach (Animator a in _actors) {
			a.transform.LookAt(playerPosition);
		}

		if (GetComponent<MeshRenderer>() != null)
			GetComponent<MeshRenderer>().enabled = false;

        if (GetComponent<Collider>())
            GetComponent<Collider>().enabled = false;

        NextStep();
	}
	
	public void NextStep()
	{
		// Once all steps are shown, the next call ends the conversation instead of showing another
		// line.
		if (_stepID == _steps.Count) 
		{
			EndTalking();
			return;
		}

        //_actors[0] - NPC
        Transform actor = _actors[0].transform;

        player.transform.LookAt(actor.position);

        if (_steps[_stepID].actorIsPlayer)
        {
            actor = player.transform;

            Vector3 actorPos = actor.position;
            foreach(Animator a in _actors)
            {
                a.transform.LookAt(actorPos);
            }
        }
        else
        {
            // The speaking NPC is picked by the step's _actorID, and the player turns to face it.
            actor = _actors[_steps[_stepID]._actorID].transform;
            player.transform.LookAt(actor.position);
        }

        Vector3 position = actor.position;
        actor.GetComponent<Animator>().SetTrigger("StartTalking");
        actor.GetComponent<Animator>().SetFloat("BlendTalking", UnityEngine.Random.Range(0.0f, 1.0f));
        actor.position = position;
        // Camera sits 1.5 units in front of the speaker, 1 to its right and 1.5 up, plus
        // deltaPositionCamera, and looks at a point 1.2 units above it.
        Camera.main.transform.position = actor.position + actor.forward*1.5f + actor.right + actor.up*1.5f + deltaPositionCamera;
        Camera.main.transform.LookAt(actor.position + actor.up*1.2f);

        if (_steps[_stepID].actorIsPlayer)
        {
            QuestLogSystem.Instance.AddEntry(XLocalization.Get(_steps[_stepID].message),
                            Color.white,
                            player.name,
                            Color.white
                            );
        }
        else
        {
            QuestLogSystem.Instance.AddEntry(XLocalization.Get(_steps[_stepID].message),
                            Color.white,
                           _actors[_steps[_stepID]._actorID].gameObject.name,
                            Color.white
                            );
        }
        
        if (OnNextStep != null)
			OnNextStep.Invoke(_steps[_stepID]);



        // The index advances only after the line is shown, so each call shows one step.
        _stepID++;
	}
	
	public void EndTalking()
	{
		if (OnEndTalking != null)
			OnEndTalking.Invoke();

        Camera.main.transform.SetParent(_cameraContainer);

        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.localRotation = Quaternion.identity;

        GameMenu.Instance.GetComponent<Canvas>().enabled = true;

        Vector3 pos = player.transform.position;

        player.runtimeAnimatorController = playerAnimator;
        player.transform.position = pos;
        player.GetComponent<Rigidbody>().isKinematic = false;
        player.GetComponent<Collider>().enabled = true;

        for (int i = 0; i < _actors.Count; i++)
        {
            pos = _actors[i].transform.position;
            _actors[i].runtimeAnimatorController = standartNPCAnimators[i];
            _actors[i].transform.position = pos;


            if (_actors[i].GetComponent<Rigidbody>())
                _actors[i].GetComponent<Rigidbody>().isKinematic = false;
        }

        // Resetting the index lets the same conversation run again on a later trigger entry.
        _stepID = 0;

        if (destroyAfterEnd)
			Destroy(gameObject);
		else if (GetComponent<MeshRenderer>() != null)
			GetComponent<MeshRenderer>().enabled = true;
	}

	void OnTriggerEnter(Collider col)
	{
		// Only the Player tag starts a conversation, and only when there is at least one step.
		if (col.gameObject.CompareTag("Player")) 
		{
            if (_steps.Count == 0)
                return;

            player = col.gameObject.GetComponent<Animator>();
            TalkingUI.Show();
			StartTalking();
		}
	}
}
