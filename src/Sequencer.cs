/*
 * Runs a queue of steps as one coroutine, each step waiting on a named trigger before the next
 * begins. A step is a function that runs and returns a trigger key. The sequence then waits until
 * SetTrigger marks that key, resets it and moves on; a null or empty key continues at once.
 * Completion clears the queue and triggers before calling onComplete. StopSequence(true) clears
 * them too, calling onCancel if a run was in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Sequencer : MonoBehaviour
{
	SequenceDataList seqDataList = new SequenceDataList();

	/// <summary>
	/// Reuses a Sequencer already on the object; with no object, a new empty GameObject is created
	/// to host it.
	/// </summary>
	public static Sequencer Get(GameObject obj = null)
	{
		if(null == obj)
		{
			obj = new GameObject();
		}
		var item = obj.GetComponent<Sequencer>();

		if(null == item)
		{
			item = obj.AddComponent<Sequencer>();
		}
		return item;
	}

	public void AddNewSequence( Func<string> func )
	{
		this.seqDataList.AddNewSequence(func);
	}
	public void SetTrigger(string key)
	{
		seqDataList.SetTrigger(key);
	}
	public void ResetTrigger(string key)
	{
		seqDataList.ResetTrigger(key);
	}
	/// <summary>
	/// Stops an earlier run without clearing it. That run's step in progress, already dequeued, is
	/// dropped, and the remaining queued steps run in this new pass.
	/// </summary>
	public void StartSequence(Action onComplete = null, Action onCancel = null)
	{
		this.StopSequence();
		this.StartCoroutine(seqDataList.StartSeq(onComplete, onCancel));
	}

	public void StopSequence(bool clearSeq = false)
	{
		// Also stops pending waitTime timers. Without clearSeq, IsRunning stays true and the queue
		// keeps its remaining steps.
		this.StopAllCoroutines();
		if(clearSeq)
		{
			seqDataList.ClearSeq();
		}
	}

	public bool IsRunning()
	{
		return seqDataList.IsRunning;
	}

	/// <summary>
	/// The returned step starts the timer when it runs, not when it is created. It waits on the key
	/// waitTime, which the timer sets after time seconds.
	/// </summary>
	public Func<string> content_WaitTime(float time)
	{
		return ()=>
		{
			this.StartCoroutine(waitTime(time));
			return "waitTime";
		};
	}

	IEnumerator waitTime(float time)
	{
		yield return new WaitForSeconds(time);
		SetTrigger("waitTime");
	}

	class SequenceData
	{
		SequenceDataList list;

		public Func<string> func;
		public Action<string> resetTrigger;

		public string waitString = string.Empty;

		public void SetListParent(SequenceDataList parent)
		{
			this.list = parent;
		}

		public IEnumerator Execute()
		{
			if(null != func)
			{
				waitString = func();
			}
			// Triggers persist until reset, so a key set before the step runs lets it pass without
			// waiting.
			if(null != waitString && string.Empty != waitString)
			{
				yield return new WaitUntil(()=>
					{
						return this.list.GetTrigger(waitString);
					}
				);
				if(null != resetTrigger)
				{
					resetTrigger(waitString);
				}
			}
			yield break;
		}
	}

	class SequenceDataList
	{
		private bool isRunning = false;
		public bool IsRunning {get{return this.isRunning;}}
		private Action _onComplete;
		private Action _onCancel;

		public Dictionary<string, bool> triggerList = new Dictionary<string, bool>();
		Queue<Sequencer.SequenceData> enumerators = new Queue<Sequencer.SequenceData>();

		public IEnumerator StartSeq(Action onComplete = null, Action onCancel = null)
		{
			_onComplete = onComplete;
			_onCancel = onCancel;
			this.isRunning = true;
			int count = 0;
			while (enumerators.Count > 0)
			{
				Sequencer.SequenceData data = enumerators.Dequeue();
				var coroutine = data.Execute();
				// Steps through the step's iterator by hand, handing each yielded WaitUntil to
				// Unity.
				while (coroutine.MoveNext())
				{
					yield return coroutine.Current;
				}
				count++;
			}
			this.isRunning = false;
			// Captured before ClearSeq nulls the callbacks, so a callback that starts a new
			// sequence finds the old one already cleared.
			var complete = _onComplete;
			ClearSeq();
			if(null != complete)
			{
				complete();
			}
			yield break;
		}
		public void ClearSeq()
		{
			if(this.isRunning && null != this._onCancel )
			{
				_onCancel();
			}
			this.isRunning = false;
			_onComplete = null;
			_onCancel = null;

			enumerators.Clear();
			triggerList.Clear();
		}

		public void AddNewSequence(Func<string> func)
		{
			var seqData = new Sequencer.SequenceData();
			seqData.SetListParent(this);
			seqData.func = func;
			seqData.resetTrigger = ResetTrigger;
			enumerators.Enqueue(seqData);
		}

		public bool GetTrigger(string key)
		{
			if(triggerList.ContainsKey(key))
			{
				return triggerList[key];
			}
			return false;
		}

		public void SetTrigger(string key)
		{
			if(triggerList.ContainsKey(key))
			{
				triggerList[key] = true;
			}
			else
			{
				triggerList.Add(key, true);
			}
		}

		/// <summary>
		/// Adds a false entry for unknown keys, which GetTrigger treats the same as a missing one.
		/// </summary>
		public void ResetTrigger(string key)
		{
			if(triggerList.ContainsKey(key))
			{
				triggerList[key] = false;
			}
			else
			{
				triggerList.Add(key, false);
			}
		}
	}
}
