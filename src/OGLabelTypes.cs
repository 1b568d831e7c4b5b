// The settings of an OGLabel: its font, its size and the sorting layer of its renderer.

public enum LABEL_FONT { PRIMARY, SECONDARY }

public enum LABEL_SIZE { SMALL, MEDIUM, LARGE }

public enum SORTING_LAYER { DEFAULT, UI, POPUP, NOTIFICATION }
