using FirstFloor.XamlSpy.Presentation;
using Xunit;

/// <summary>Project selection's check boxes: a checked or cleared solution or folder sets the projects under it.</summary>
public class CheckedIconNodeTests {
    [Fact]
    public void ACheckedOrClearedNodeSetsTheEnabledNodesUnderIt() {
        var solution = new CheckedIconNode(null, false);
        var folder = new CheckedIconNode(null, true);
        var project = new CheckedIconNode(null, false);
        var unmanaged = new CheckedIconNode(null, false) { IsEnabled = false };
        folder.AddNodes(new[] { project });
        solution.AddNodes(new Node[] { folder, unmanaged });

        solution.IsChecked = true;
        Assert.True(project.IsChecked);
        Assert.False(unmanaged.IsChecked);
        solution.IsChecked = false;
        Assert.False(folder.IsChecked);
        Assert.False(project.IsChecked);
    }
}
