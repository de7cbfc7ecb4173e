// Test data: a small Java class that the tests create and call through the client.
package sample;

public class Calculator implements java.util.function.IntSupplier {
    public static int created;
    public int total;

    public Calculator(int start) {
        total = start;
        created++;
    }

    public int add(int value) {
        return total += value;
    }

    public long sum(int[] values) {
        long s = total;
        for (int v : values) s += v;
        return s;
    }

    public int[] range(int count) {
        int[] r = new int[count];
        for (int i = 0; i < count; i++) r[i] = total + i;
        return r;
    }

    public int getAsInt() {
        return total;
    }

    public String describe(String label) {
        return label + "=" + total;
    }

    public String kind(Object o) {
        return "object " + o;
    }

    public String kind(String s) {
        return "string " + s;
    }

    public Calculator plus(Calculator other) {
        return new Calculator(total + other.total);
    }

    @Override
    public String toString() {
        return "Calculator " + total;
    }

    public static int max(int a, int b) {
        return Math.max(a, b);
    }

    public void fail(String message) {
        throw new IllegalStateException(message);
    }
}
