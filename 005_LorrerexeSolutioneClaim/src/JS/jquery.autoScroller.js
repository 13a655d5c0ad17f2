// Linked by eClaim's BasePage on every page; no eClaim page calls a function of it.
