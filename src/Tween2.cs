using System;

/// <summary>
/// 目標量に向けて現在量を更新ごとに徐々に増減させるベースクラス
/// </summary>
/// <typeparam name="TTrack">対象リソース</typeparam>
internal abstract class Tween2<TTrack> : IDisposable where TTrack : ResourceBase
{
	public abstract float Position { get; }
	public abstract float Length { get; }
	
	
	
	
	protected abstract bool IsPlaying { get; }

	/// <summary>
	///  現在量がゼロに達したときに呼ばれる。
	/// </summary>
	protected abstract void PauseTrack();

	protected abstract float CurrentVolume { get; set; }
	protected abstract float CurrentPitch { get; set; }

	/// <summary>
	/// 対象リソースで開始する。
	/// </summary>
	/// <param name="track"> 対象リソース</param>
	/// <param name="volume"> 開始量</param>
	/// <param name="pitch"> 倍率</param>
	protected abstract void StartTrack(ResourceBase track, float volume, float pitch);

	/// <summary>
	/// 現在の対象のまま指定量へ移る。
	/// </summary>
	/// <param name="volume"> 量</param>
	/// <param name="pitch"> 倍率</param>
	protected abstract void ResumeTrack(float volume, float pitch);

	/// <summary>
	/// 現在量を1更新単位分更新する。
	/// </summary>
	/// <param name="deltaScale">更新処理での更新倍率</param>
	public void Advance(float deltaScale)
	{
		// The target is scaled too: target 100 at deltaScale 0.5 aims at 50.
		float target = targetLevel * deltaScale;
		float step = stepPerUpdate * deltaScale;
		// The step is 0 before the first Play and negative for a negative duration; either way
		// nothing changes.
		if(step <= 0.0F)
		{
			return;
		}

		if(!IsPlaying)
		{
			return;
		}

		if(CurrentVolume == target)
		{
			// 変化が起こらない場合…
			return;
		}

		if(target > CurrentVolume)
		{
			// 目標量が現時点を超える場合…

			float increased = CurrentVolume + step;
			if(increased >= target)
			{
				increased = target;
			}

			CurrentVolume = increased;
		}
		else
		{
			// 徐々に減らしていく場合…

			float decreased = CurrentVolume - step;
			if(decreased <= target)
			{
				decreased = target;
			}

			CurrentVolume = decreased;

			// Only the decreasing path pauses, and only on reaching exactly zero, which the clamp
			// ensures when the target is 0.
			if(decreased == 0.0F)
			{
				// 零に達した場合は完了…

				PauseTrack();
			}
		}
	}

	/// <summary>
	/// 対象と目標量を設定して開始する。
	/// 所有者が変わった場合、または再開始を指定した場合は対象から開始し直す。
	/// </summary>
	/// <param name="resource">対象リソース</param>
	/// <param name="ownerId">所有者ID</param>
	/// <param name="target">目標量</param>
	/// <param name="duration">変化にかける時間、 ゼロ以下なら即時</param>
	/// <param name="restart">True なら必ず開始し直す</param>
	/// <param name="initialScale">即時の場合の開始量の倍率</param>
	public void Play(TTrack resource, uint ownerId, float target, float duration, bool restart, float initialScale)
	{
		// The target is stored first so that the next Advance moves towards it.
		targetLevel = target;

		float startValue = 0.0F;
		// Only an immediate change starts at target × initialScale; otherwise the track starts at
		// 0 and Advance ramps it up.
		if(duration <= 0.0F)
		{
			startValue = target * initialScale;
		}

		// A new owner or a forced restart starts the given resource and records the owner.
		// Otherwise the current track is resumed and resource is ignored.
		if(!IsOwnedBy(ownerId) || restart)
		{
			// 対象が変更される場合…

			StartTrack(resource, startValue, 1.0F);
			ownerIdValue = ownerId;
		}
		else
		{
			ResumeTrack(startValue, 1.0F);
		}

		// 更新量を設定…

		SetDuration(duration);
	}




	/// <summary>
	/// 完了を通知し、 現在量をゼロにする。
	/// </summary>
	public void Reset()
	{
		// Target and owner are kept, so a later Resume can start it again.
		PauseTrack();
		CurrentVolume = 0.0F;
	}

	/// <summary>
	/// 所有者がいて目標量が正の場合、 量ゼロへ戻す。
	/// </summary>
	public void Resume()
	{
		// uint.MaxValue means Play has never been called.
		if((ownerIdValue != uint.MaxValue) && (targetLevel > 0.0F))
		{
			ResumeTrack(0.0F, 1.0F);
		}
	}

	/// <summary>
	/// 目標量をゼロにして、 指定時間で停止させる。
	/// </summary>
	/// <param name="duration">停止にかける時間</param>
	public void FadeOut(float duration)
	{
		// Advance then lowers the volume and pauses the track at zero.
		SetDuration(duration);
		targetLevel = 0.0F;
	}

	/// <summary>
	/// 目標値の設定
	/// </summary>
	public float Pitch
	{
		set
		{
			if(CurrentPitch != value)
			{
				CurrentPitch = value;
			}
		}
	}

	/// <summary>
	/// 指定した所有者かどうかを調べる。
	/// </summary>
	/// <param name="ownerId">所有者ID</param>
	/// <returns> 現在の所有者なら、 True を返す。</returns>
	public bool IsOwnedBy(uint ownerId)
	{
		return (ownerIdValue == ownerId);
	}

	/// <summary>
	/// 現在量を得る。
	/// </summary>
	public float Volume
	{
		get
		{
			return CurrentVolume;
		}
	}

	/// <summary>
	/// 現在量に倍率を掛ける。
	/// </summary>
	/// <param name="factor">倍率</param>
	public void Scale(float factor)
	{
		// Sets the value directly; it is not clamped to the target.
		CurrentVolume = (CurrentVolume * factor);
	}

	/// <summary>
	/// (ファイナライザ)
	/// </summary>
	~Tween2()
	{
		Dispose(false);
	}

	/// <summary>
	/// リソースを破棄する。
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// リソースを破棄する。
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if(disposed)
		{
			return;
		}

		disposed = true;
	}

	private void SetDuration(float duration)
	{
		// A full 0–100 change takes duration × 60 updates: duration 2 gives about 0.833 per
		// update. Duration 0 gives an infinite step, so Advance jumps straight to the target.
		stepPerUpdate = 100.0F / duration / 60.0F;
	}

	private float targetLevel; // 目標量
	private float stepPerUpdate; // 一度の更新で増減する量
	private uint ownerIdValue = uint.MaxValue; // 所有者ID
	private bool disposed; // 破棄済みか？
}
