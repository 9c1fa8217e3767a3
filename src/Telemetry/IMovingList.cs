/*
 * Declares a list of camera counts added with a browse time, giving average, maximum and minimum,
 * and trimmed by browse time.
 */
using System;

namespace VideoOS.Plugins.AdaptiveView.Telemetry
{
    public interface IMovingList
    {
        void AddData(int concurrentCameras, DateTime currentBrowseTime);
        double GetAverage();
        int GetMax();
        int GetMin();
        void TrimList(DateTime currentBrowseTime);
    }
}
