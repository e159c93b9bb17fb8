using System;
using System.Collections;

namespace BelmeZa
{
    /// <summary>
    /// A scene load the QualityManager measures the frame rate with: it builds its objects
    /// (handing back the time they took), then runs and stops the test.
    /// </summary>
    public interface IQualityTester
    {
        IEnumerator GenerateObjects(Action<float> aTimeToProcess);
        void StartTest();
        void StopTest();
    }
}
