/// <summary>
/// One purchase of a store product and how it ended.
/// </summary>
public class IAPTransaction {

	public enum State {
		FAIL,
		SUCCESS,
	}

	public State state;

	public IAPTransaction(string productIdentifier) {
	}
}
