using System;
using Xunit;

/// <summary>J27: the editor helpers that run as code.</summary>
public class EditorHelperTests
{
    private enum eProbe { First, Second, Last }

    [Fact]
    public void GenerateEnumWritesTheDeclaration()
    {
        Assert.Equal("public enum eColors { Red, Green }", EnumGenerator.GenerateEnum("eColors", new[] { "Red", "Green" }));
    }

    [Fact]
    public void EnumListHoldsAValueForItsLastMember()
    {
        var list = new EnumList<eProbe, int>();
        list[eProbe.Last] = 7;
        Assert.Equal(7, list[eProbe.Last]);
        Assert.Equal(3, list.Length);
    }
}
