/*
 * Turns player toolbar or menu actions into calls on the player that owns each command, and
 * supplies conditions that report that player's current state. Every command casts its Owner to
 * ISinglePlayer or NetViewPlayer with as and makes one call. Paired commands (record, zoom, sound,
 * status bar) differ only in the bool they pass. Every condition casts its caller the same way and
 * returns one flag, or compares the play state, from PlayParas or ViewPlayer, so the add-in tree
 * can test the state that the commands change.
 */
using TORTAVIA.NetView.Utility;
using ICSharpCode.Core;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Proxy;
using System.Windows.Forms;
using TORTAVIA.NetView.UI;
using VideoPlayer;

namespace SearchAddIns.FileSearch
{
	//一般播放命令
	class ContextPlayCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			// Owner must implement ISinglePlayer; otherwise the as-cast yields null and the call
			// below throws a NullReferenceException.
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;

			singlePlayer.Play();

		}
	}

	//停止命令
	class StopCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;

			singlePlayer.Stop();
		}
	}

	class PauseCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{

			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;
			singlePlayer.Pause();
		}
	}

	class RecordCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;
			// Passes true, while StopRecordCommand passes false to the same method;
			// IsRecordCondition reads the flag back from PlayParas.IsRecord.
			singlePlayer.Record(true);
		}
	}

	class StopRecordCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;
			singlePlayer.Record(false);
		}
	}

	class ZoomInCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			// These commands need the concrete NetViewPlayer rather than the ISinglePlayer
			// interface, because ZoomIn, PlayForwardOrBack and ViewPlayer are reached through that
			// type here.
			NetViewPlayer netviewPlayer = this.Owner as NetViewPlayer;
			netviewPlayer.ZoomIn(true);
		}
	}

	class StopZoomInCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			NetViewPlayer netviewPlayer = this.Owner as NetViewPlayer;
			netviewPlayer.ZoomIn(false);
		}
	}

	class PlaySecondsForwardCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			NetViewPlayer netviewPlayer = this.Owner as NetViewPlayer;
			// The argument is 10 here and -10 in PlaySecondsBackCommand, so only the sign differs
			// between the two commands.
			netviewPlayer.PlayForwardOrBack(10);
		}
	}

	class PlaySecondsBackCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			NetViewPlayer netviewPlayer = this.Owner as NetViewPlayer;
			netviewPlayer.PlayForwardOrBack(-10);
		}
	}

	class GetPictureCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;
			singlePlayer.GetPictrue();
		}
	}

	class SlowCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;
			singlePlayer.SpeedDown();
		}
	}

	class ShowTaskBarCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			NetViewPlayer netviewPlayer = this.Owner as NetViewPlayer;

			// Sets the same flag that IsShowToolBarCondition returns, so after this command that
			// condition evaluates to true until HideTaskBarCommand clears it.
			netviewPlayer.ViewPlayer.IsShowStateBar = true;
		}
	}

	class HideTaskBarCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			NetViewPlayer netviewPlayer = this.Owner as NetViewPlayer;

			netviewPlayer.ViewPlayer.IsShowStateBar = false;
		}
	}

	class FastCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;

			singlePlayer.SpeedFast();
		}
	}

	class SoundOpenCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;

			singlePlayer.Sound(true);
		}
	}
	class SoundCloseCommand : TORTAVIA.NetView.AddIn.CatchedExceptionCommand
	{
		protected override void InternalRun()
		{
			ISinglePlayer singlePlayer = this.Owner as ISinglePlayer;

			singlePlayer.Sound(false);
		}
	}
	class IsSoundOpenCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, Condition condition)
		{
			// Conditions ignore the condition argument and depend only on the caller; a caller
			// that is not an ISinglePlayer makes the as-cast null and the property read throws.
			ISinglePlayer singlePlayer = caller as ISinglePlayer;

			return singlePlayer.PlayParas.IsSoundOpen;
		}
	}


	class IsPlayCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, Condition condition)
		{
			ISinglePlayer singlePlayer = caller as ISinglePlayer;

			// The three state conditions compare against Play, Pause and Stop, so at most one of
			// them is true at a time, and any other PlayerPlayState value makes all three false.
			return singlePlayer.PlayParas.PlayState == PlayerPlayState.Play;
		}
	}


	class IsPauseCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, Condition condition)
		{
			ISinglePlayer singlePlayer = caller as ISinglePlayer;

			return singlePlayer.PlayParas.PlayState == PlayerPlayState.Pause;
		}
	}


	class IsStopCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, Condition condition)
		{
			ISinglePlayer singlePlayer = caller as ISinglePlayer;

			return singlePlayer.PlayParas.PlayState == PlayerPlayState.Stop;
		}
	}



	class IsRecordCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, Condition condition)
		{
			ISinglePlayer singlePlayer = caller as ISinglePlayer;

			return singlePlayer.PlayParas.IsRecord;
		}
	}


	class IsZoomInCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, Condition condition)
		{
			// Reads the zoom flag through ISinglePlayer.PlayParas, although the zoom commands act
			// through NetViewPlayer.ZoomIn, so here the caller only has to be an ISinglePlayer.
			ISinglePlayer singlePlayer = caller as ISinglePlayer;

			return singlePlayer.PlayParas.IsZoomIn;
		}
	}

	class IsShowToolBarCondition : IConditionEvaluator
	{
		public bool IsValid(object caller, Condition condition)
		{
			// Unlike the other conditions, this one needs the caller to be a NetViewPlayer,
			// because the flag it returns lives on ViewPlayer rather than in PlayParas.
			NetViewPlayer netviewPlayer = caller as NetViewPlayer;

			return netviewPlayer.ViewPlayer.IsShowStateBar;
		}
	}
}
