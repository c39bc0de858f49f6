/*
 * Packs a map of user ids to card lists into bytes and rebuilds it, so DictDeserializer must read
 * in exactly DictSerializer's order: the entry count, then for each entry the key, its card count
 * and that many ints.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The dealt hands as bytes for a Photon RPC: the count, then each user's id, card count and cards.
/// </summary>
public static class NetworkDataSerializer
{
	public static byte[] DictSerializer(Dictionary<string, List<int>> hands)
	{
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			writer.Write(hands.Count);
			foreach (KeyValuePair<string, List<int>> hand in hands)
			{
				writer.Write(hand.Key);
				writer.Write(hand.Value.Count);
				foreach (int card in hand.Value)
				{
					writer.Write(card);
				}
			}
			writer.Flush();
			// For example, {"a": [3, 7]} gives 18 bytes: count 4, key 2 (one length byte and one
			// UTF-8 byte), card count 4 and cards 8.
			return stream.ToArray();
		}
	}

	public static Dictionary<string, List<int>> DictDeserializer(byte[] data)
	{
		Dictionary<string, List<int>> hands = new Dictionary<string, List<int>>();
		using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
		{
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string key = reader.ReadString();
				int cardCount = reader.ReadInt32();
				List<int> hand = new List<int>();
				for (int j = 0; j < cardCount; j++)
				{
					hand.Add(reader.ReadInt32());
				}
				// A key that appears twice in the data makes Add throw, and data cut short makes
				// the reader throw EndOfStreamException; a count of 0 yields an empty dictionary.
				hands.Add(key, hand);
			}
		}
		return hands;
	}
}
