using UnityEngine;

public abstract class BaseMissionInfo
{
	protected BaseMissionInfo()
	{
	}

	public System.Action<bool> onSuccess;

	protected int _limit;

	bool isSuccess = false;
	/// <summary>
	/// 미션을 클리어 했는지 여부
	/// </summary>
	public bool IsSuccess
	{
		set
		{
			// Only real changes reach the listener; setting the same value again does nothing.
			if (isSuccess == value)
				return;

			isSuccess = value;
			CustomUtils.Execute(onSuccess, isSuccess);
		}
		get
		{
			return isSuccess;
		}
	}

	/// <summary>
	/// 미션바에 표기하기위한 가변값
	/// </summary>
	/// <value>The state of the mission info.</value>
	public byte ClearFlag
	{
		get
		{
			return (byte)(IsSuccess ? 0B01 : 0B00);
		}
	}

	/// <summary>
	/// 미션 상황을 초기화한다.
	/// </summary>
	public virtual void Init(int limit, System.Action<bool> onSuccess)
	{
		this.onSuccess = onSuccess;
		_limit = limit;
	}

	public void Reset()
	{
		// The listener is dropped before IsSuccess is cleared, so a reset never notifies it.
		onSuccess = null;
		_limit = 0;
		IsSuccess = false;
	}
}
