/*
 * Display profile that keeps its settings in public fields with defaults; DeepCopy returns a new
 * instance that carries over the favourite index and duration.
 */
using System;

namespace GameControlService.Features
{

    public class ITMSmallOledProfile : IDeepCopy<ITMSmallOledProfile>
    {


        public ITMSmallOledProfile DeepCopy()
        {
            return new ITMSmallOledProfile() { PageFavIDX = PageFavIDX, DisplayDurationInMs = DisplayDurationInMs };
        }

        public Int32 PageIDX = -1;
        public Int32 PageFavIDX = -1;
        /// <summary>
        /// At 10000 ms, each page shows for ten seconds unless this is changed.
        /// </summary>
        public Int32 DisplayDurationInMs = 10000;
    }
}
