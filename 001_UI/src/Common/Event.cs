/*
 * One dispatched event: its sender, its name and an optional payload.
 */
namespace Common
{
public class Event {
	public object target;
	public string type;
	public object data;
}
}
