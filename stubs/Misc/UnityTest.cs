// Stand-in for the test runner's UnityTest.TestResultState, named by src's ITestResult.
namespace UnityTest
{
    public enum TestResultState
    {
        Success,
        Failure,
        Ignored
    }
}
