/*
 * Tests cover framing ExternalLinkMessage into its STX/ETX buffer and parsing it back, the
 * checksum check, error responses, the pairing of a response with its request, and the
 * command-text mapping in ExternalLinkSupport. The assembly attribute here turns off parallel runs
 * for every test class, which the others need since they share the global config, the registry and
 * the platform state.
 */
using System;
using System.Text;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.EllaRix.ExternalLink;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talrilia.EllaRix.Tests
{
	public class ExternalLinkMessageTests
	{
		[Fact]
		public void MessageComesBackThroughItsBufferWithEveryParameterUnchanged()
		{
			ExternalLinkMessage message = new ExternalLinkMessage();
			message.Command = ExternalLinkCommand.T2100;
			message.SequenceNumber = 4;
			// The SQL holds a pipe, a comma, a backslash, both quote kinds and é; the buffer is
			// read back with ASCII decoding, so the round trip also checks that é reaches the
			// buffer as ASCII.
			string sql = "UPDATE A SET B='x|y, z\\' WHERE C=\"é\"";
			message.AddMessageParameter("1");
			// An empty parameter must come back as a parameter of its own.
			message.AddMessageParameter("");
			message.AddMessageParameter(sql);

			byte[] buffer = message.GenerateExternalLinkMessageBuffer();
			// The text between the STX byte and the ETX byte is what ParseMessageText takes; true
			// turns checksum checking on.
			Assert.Equal(0x02, buffer[0]);
			Assert.Equal(0x03, buffer[buffer.Length - 1]);

			ExternalLinkMessage read = new ExternalLinkMessage();
			read.ParseMessageText(Encoding.ASCII.GetString(buffer, 1, buffer.Length - 2), true);
			Assert.Equal(ExternalLinkCommand.T2100, read.Command);
			Assert.Equal(4, read.SequenceNumber);
			Assert.False(read.IsErrorResponse);
			Assert.Equal(new[] { "1", "", sql }, read.GetMessageParameters());
		}

		[Fact]
		public void ErrorResponseIsMarkedWithoutAParameterAndPairsWithItsGroup()
		{
			ExternalLinkMessage transmit = new ExternalLinkMessage();
			transmit.Command = ExternalLinkCommand.T0200;
			transmit.SequenceNumber = 2;
			// R0203 with the same sequence number as the T0200 request is a response to it; the
			// error flag is set and no parameter is added.
			ExternalLinkMessage response = new ExternalLinkMessage();
			response.Command = ExternalLinkCommand.R0203;
			response.SequenceNumber = 2;
			response.IsErrorResponse = true;

			ExternalLinkMessage read = new ExternalLinkMessage();
			read.ParseMessageText(response.GenerateExternalLinkMessage(), true);
			Assert.True(read.IsErrorResponse);
			Assert.Empty(read.GetMessageParameters());
			Assert.True(transmit.IsMessagePair(read));

			// Pairing needs the same sequence number and a response command of the request's
			// group, so changing either breaks it.
			read.SequenceNumber = 3;
			Assert.False(transmit.IsMessagePair(read));
			response.Command = ExternalLinkCommand.R0300;
			Assert.False(transmit.IsMessagePair(response));
		}

		[Fact]
		public void InboundTextWithAWrongChecksumIsRefusedAndUnreadableTextThrows()
		{
			ExternalLinkMessage message = new ExternalLinkMessage();
			message.Command = ExternalLinkCommand.T2000;
			message.AddMessageParameter("SELECT 1");
			string text = message.GenerateExternalLinkMessage();
			// Swapping the last two characters for 01 when they are 00, and for 00 otherwise,
			// always yields a checksum that differs from the right one.
			string wrong = text.Substring(0, text.Length - 2) + (text.EndsWith("00") ? "01" : "00");

			ExternalLinkMessage read = new ExternalLinkMessage();
			Assert.Throws<SolnovanException>(() => read.ParseMessageText(wrong, true));
			// With checking off, the same text is accepted and its parameter read.
			read.ParseMessageText(wrong, false);
			Assert.Equal("SELECT 1", read.GetMessageParameters()[0]);
			// Text that does not parse throws even with checking off.
			Assert.Throws<SolnovanException>(() => read.ParseMessageText("T2000|x|00", false));
			Assert.Throws<SolnovanException>(() => read.ParseMessageText("T2000", false));
		}

		[Fact]
		public void CommandTextHasFourDigitsAndUnknownCommandsAreRefused()
		{
			// The command text is its letter and four digits, zero-padded; an unknown command text
			// throws.
			Assert.Equal("T0000", ExternalLinkSupport.GetExternalLinkCommandText(ExternalLinkCommand.T0000));
			Assert.Equal("R0201", ExternalLinkSupport.GetExternalLinkCommandText(ExternalLinkCommand.R0201));
			Assert.Equal("T2100", ExternalLinkSupport.GetExternalLinkCommandText(ExternalLinkCommand.T2100));
			Assert.Equal(ExternalLinkCommand.T0000, ExternalLinkSupport.GetExternalLinkCommand("T0000"));
			SolnovanException e = Assert.Throws<SolnovanException>(() => ExternalLinkSupport.GetExternalLinkCommand("T1234"));
			Assert.Equal("External Link command not supported", e.Message);
		}
	}
}
