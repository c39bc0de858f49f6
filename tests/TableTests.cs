/*
 * Checks that two clients from Seated.TwoAtTable each see the other player's name on screen once
 * both are seated.
 */
using Xunit;

/// <summary>Two clients taking seats at one table over the AppWarp stand-in.</summary>
public class TableTests
{
	[Fact]
	public void TheSecondPlayerFindsTheRoomTheFirstCreatedAndBothSeeEachOtherSeated()
	{
		Client[] two = Seated.TwoAtTable();
		// Both clients are disposed when the block ends, even if an assertion fails.
		using (Client asha = two[0])
		using (Client vikram = two[1])
		{
			// Passes if either Prints reports the name or the current screen already contains it.
			Assert.True(asha.Prints("otherPlayerName: Vikram", 5) || asha.Screen().Contains("otherPlayerName: Vikram"));
			string seen = vikram.Screen();
			Assert.Contains("[seat5]\n    [otherUserView]\n      otherPlayerName: Asha...", seen);
			Assert.Contains("[otherDabooView]", seen);
		}
	}
}
