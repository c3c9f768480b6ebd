/*
 * Handler signature that receives the sender and CountdownChanged arguments for countdown changes.
 */
namespace Calvelix.Utilities.Timing;

public delegate void CountdownChangedHandler(object sender, CountdownChanged args);
