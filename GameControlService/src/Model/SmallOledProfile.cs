/*
 * Holds a display page index, a favourite page index and how many milliseconds each page is shown.
 */
using System;

namespace GameControlService.Model
{
    public class SmallOledProfile
    {

        public Int32 PageIDX { get; set; }
        public Int32 PageFavIDX { get; set; } 
        public Int32 DisplayDurationInMs { get; set; }
    }
}
