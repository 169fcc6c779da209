/*
 * Base for game-specific evaluators that turn incoming telemetry into car ids and a running state,
 * with a ForceCDALP flag that is set at construction and can be changed later.
 */
using GameControlService.Features;

namespace GameControlService
{
	public abstract class ICDALPGameTelemetryEvaluator
	{
		public abstract string FilteredCarId();
		public abstract string FilteredCarIdLong();
		public abstract bool IsGameRunning();
		public abstract void EventDataArrived(GTDataInfo GTData);

		private bool _ForceCdalp = false;
		public bool ForceCDALP
		{
			get { return _ForceCdalp; }
			set { _ForceCdalp = value; }
		}

		protected ICDALPGameTelemetryEvaluator(bool ForceCDALP)
		{
			this._ForceCdalp = ForceCDALP;
		}
	}
}
