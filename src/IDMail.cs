/// <summary>
/// Mail contract exposing a sequence number and a receive date held as a long.
/// </summary>
public interface IDMail
{
	int GetSeq();
	long GetReceiveDate();
}
