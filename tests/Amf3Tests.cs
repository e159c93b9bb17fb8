/*
 * Serializes a Tuple3 of a string, an int and a mixed list to AMF3 bytes through ObjectUtils,
 * reads it back, and checks that each item survives, including the list's null.
 */
using allalor.common.messaging.tuple;
using allalor.common.objectutils;
using Xunit;

public class Amf3Tests
{
	[Fact]
	public void TuplesRoundTripThroughAmf3()
	{
		Tuple3 tuple = new Tuple3("slingo", 42, new System.Collections.Generic.List<object> { 1.5, true, null });
		byte[] data = ObjectUtils.SerializeObjectToAMF3(tuple);
		Tuple3 back = ObjectUtils.DeserializeFromAMF3<Tuple3>(data);
		Assert.Equal("slingo", back.Item1);
		Assert.Equal(42, back.Item2);
		Assert.Equal(new object[] { 1.5, true, null }, (System.Collections.Generic.List<object>)back.Item3);
	}
}
