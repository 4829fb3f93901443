/// <summary>
/// Declares a three-value result enum and an eight-value tween-type enum, both starting at zero.
/// </summary>
public enum UnibillState
{
		SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR
}
public enum iTweenFSMType {
	all, 
	move, 
	rotate, 
	scale, 
	shake, 
	position, 
	value, 
	look
};
