/// <summary>
/// Event types for purchase success, which carries the item, and purchase failure.
/// </summary>
public class Messages {
    //购买成功
    public class PURCHASE_SUCCESS : EventBaseArg<IAPItem> {
        
    }

    public class PURCHASE_FAIL : EventBase
    {

    }
}
