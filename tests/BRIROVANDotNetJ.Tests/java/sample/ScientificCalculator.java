// Test data: a subclass that gets IntSupplier and its method from Calculator.
package sample;

public class ScientificCalculator extends Calculator {
    public ScientificCalculator(int start) {
        super(start);
    }

    public int square() {
        return total * total;
    }
}
