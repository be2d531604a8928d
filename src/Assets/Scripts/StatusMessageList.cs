/*
 * Queues status texts and shows them as stacked StatusMessage objects instantiated from the
 * "Status Message" resource. addMessage only buffers. Update releases at most one buffered text
 * per second of real time into the on-screen list. It also destroys messages that report
 * canBeRemoved, walking backwards so a removal does not skip the next entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatusMessageList : MonoBehaviour {
	
	StateManager _stateManager;
	
	ArrayList _listOfMessages;
	ArrayList _bufferedMessages;
	
	Object _statusMessageObj;
	
	float _lastMessageAddedTime;
	
	void Start () 
	{
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		
		_statusMessageObj = Resources.Load("Status Message");
		
		_listOfMessages = new ArrayList();
		_bufferedMessages = new ArrayList();
		
		_lastMessageAddedTime = 0.0f;
	}

	void Update () 
	{
		// move from buffer to screen list
		if ((_bufferedMessages.Count > 0) && (Time.realtimeSinceStartup - _lastMessageAddedTime > 1.0f))
		{
			// Stamping the time here spaces shown messages at least one second apart, even when
			// many were buffered at once.
			_lastMessageAddedTime = Time.realtimeSinceStartup;
			
			string text = (string)_bufferedMessages[0];
			
			// remove from buffer
			_bufferedMessages.RemoveAt(0);
			
			// add to main list screen
			addMessageInternal(text);
		}
		
		// if messages are up for remove, remove them
		for (int i = _listOfMessages.Count - 1; i >= 0; i--)
		{
			GameObject message = (GameObject)_listOfMessages[i];
			
			StatusMessage status = message.GetComponent<StatusMessage>();
			
			if (status.canBeRemoved())
			{
				_listOfMessages.Remove(message);
			
				Destroy(message);			
			}
		}
	}
	
	public void addMessage(string text)
	{
		StateManager.State state = _stateManager.getCurrentState();
		StateManager.State requestedState = _stateManager.getRequestedState();
		
		// Texts arriving outside GAME_PATROL_ACTION, or after game over is requested, are dropped
		// rather than kept for later.
		if (state == StateManager.State.GAME_PATROL_ACTION && requestedState != StateManager.State.GAME_PATROL_GAME_OVER)
		{
			_bufferedMessages.Add(text);
		}
	}
	
	void addMessageInternal(string text)
	{
		GameObject message = (GameObject)Instantiate(_statusMessageObj);
		
		StatusMessage status = message.GetComponent<StatusMessage>();
		
		status.init(text);
	
		// add message to list, and remove the oldest one if there are too many
		_listOfMessages.Add(message);
		
		// Overflow drops the oldest entry, at index 0, since new messages are appended at the end.
		if (_listOfMessages.Count > 10)
		{
			// maximum numbe of messages is 10
			
			GameObject firstMessageInList = (GameObject)_listOfMessages[0];
			
			_listOfMessages.Remove(firstMessageInList);
			Destroy(firstMessageInList);
		}
		
		for (int i = 0; i < _listOfMessages.Count; i++)
		{
			GameObject messageInList = (GameObject)_listOfMessages[i];
			
			StatusMessage statusInList = messageInList.GetComponent<StatusMessage>();
			
			// Slots count back from the newest: with three messages, index 2 gets slot 0 (the -436
			// offset) and index 0 gets slot 2.
			statusInList.updatePosition(_listOfMessages.Count-i-1);
		}
	}
}
