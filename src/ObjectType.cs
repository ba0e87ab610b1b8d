public enum ObjectType {
    Building,
    Object,
    SolidObject,
    Car
}
