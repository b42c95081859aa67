/*
 * Failed Assertion checks are logged by level: 3 as an error, 2 as a warning and 1 plainly. A null
 * GameObject also fails, and a passing check logs nothing.
 */
using UnityEngine;
using Xunit;

public class AssertionTests
{
    [Fact]
    public void FailedChecksAreLoggedByLevel()
    {
        Engine.Reset();
        new Assertion(false, "three", 3);
        new Assertion((GameObject)null, "two", 2);
        new Assertion(false, "one", 1);
        new Assertion(true, "passed");
        Assert.Equal(new[] { "ERROR: three", "WARNING: two", "one" }, Debug.history);
    }
}
