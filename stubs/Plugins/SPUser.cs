// Stand-in for the offer-wall SDK's user base class: the members its platform bridges override.
public abstract class SPUser {
	protected abstract void NativePut(string json);

	protected abstract string GetJsonMessage(string key);
}
