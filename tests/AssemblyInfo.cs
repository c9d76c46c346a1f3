// The engine stand-in is one static engine per process: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: ParseFileRemoved]

/// <summary>
/// The Parse stand-in's store file that a test's starts wrote is deleted after it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly)]
class ParseFileRemovedAttribute : Xunit.Sdk.BeforeAfterTestAttribute
{
    public override void After(System.Reflection.MethodInfo methodUnderTest)
    {
        System.IO.File.Delete(UnityEngine.Engine.ParseFile);
    }
}
