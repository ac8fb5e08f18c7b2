/*
 * Carries the product involved in a transaction, fixed at construction.
 */
namespace Goods {
  public class TransactionEvent {
    public Product Product { get; private set; }

    public TransactionEvent(Product product) {
      Product = product;
    }
  }
}
